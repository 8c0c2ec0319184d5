/*
 * Holds one battle's player and enemy BattleUserData in fields that are mirrored into the base
 * dictionary by PrimaryKey; the replay home and visitor accessors are aliases for player and
 * enemy.
 */
using Scramble.Lib.Api;
using UnityEngine;
using Scramble.Lib.Photon;

namespace Scramble.Game.Master
{
public class BattleUserList : AbstractList
{
	private BattleUserData m_enemy;
	private BattleUserData m_player;

	public BattleUserList()
	{}

	public BattleUserData GetEnemy() { return m_enemy; }
	public BattleUserData GetPlayer() { return m_player; }
	public BattleUserData GetReplayHomeUser() { return this.GetPlayer(); }
	public BattleUserData GetReplayVisitor1User() { return this.GetEnemy(); }

	/// <summary>
	/// Reads data.PrimaryKey, so null data fails here; a replaced side's old entry stays in the
	/// dictionary unless its key equals the new one.
	/// </summary>
	public void SetEnemy( BattleUserData data )
	{
		m_enemy                 = data;
		dictionary[m_enemy.PrimaryKey] = data;
	}
	public void SetPlayer( BattleUserData data )
	{
		m_player                 = data;
		dictionary[m_player.PrimaryKey] = data;
	}
	public void SetReplayHomeUser( BattleUserData data ){ this.SetPlayer( data ); }
	public void SetReplayVisitorUser( BattleUserData data ){ this.SetEnemy( data ); }

	public void ShuffleAllDeck()
	{
		PhotonManager photonManager = PhotonManager.Instance;
		// Without a PhotonManager the client counts as master and shuffles the player deck first;
		// a non-master client shuffles the enemy deck first.
		bool isMyTurnPlayer = (null == photonManager) ? true : photonManager.IsMasterClient();
		BattleUserData buData1 = isMyTurnPlayer ? m_player : m_enemy;
		BattleUserData buData2 = isMyTurnPlayer ? m_enemy : m_player;
		if( null != buData1 ) { buData1.Shuffle(); }
		if( null != buData2 ) { buData2.Shuffle(); }
	}

	public override AbstractData Search( string searchOption, object searchObject )
	{
		return null;
	}

	public override AbstractData[] SearchAll( string searchOption, object searchObject )
	{
		return null;
	}

	public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
	{}
}
}
