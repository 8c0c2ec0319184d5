using UnityEngine;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	#region Data
	/// <summary>
	/// One AI enemy deck: a lord spell card, eight card slots with levels, and an AI difficulty,
	/// grouped by set_id.
	/// </summary>
	[System.Serializable]
	public class EnemyDecksMasterData : AbstractData
	{
		/// <summary>
		/// DEPRECATED - DO NO LONGER USE THIS MEMBER
		/// Please use GetID() method instead in order to get id
		/// </summary>
		[SerializeField]
		private int id;

		[SerializeField]
		private int set_id;
		[SerializeField]
		private int lord_spell_card_id;
		[SerializeField]
		private int card_id1;
		[SerializeField]
		private int card_level1;
		[SerializeField]
		private int card_id2;
		[SerializeField]
		private int card_level2;
		[SerializeField]
		private int card_id3;
		[SerializeField]
		private int card_level3;
		[SerializeField]
		private int card_id4;
		[SerializeField]
		private int card_level4;
		[SerializeField]
		private int card_id5;
		[SerializeField]
		private int card_level5;
		[SerializeField]
		private int card_id6;
		[SerializeField]
		private int card_level6;
		[SerializeField]
		private int card_id7;
		[SerializeField]
		private int card_level7;
		[SerializeField]
		private int card_id8;
		[SerializeField]
		private int card_level8;
		[SerializeField]
		private int ai_level;
		
		public EnemyDecksMasterData()
		{
		}
		
		#region implement
		public override string PrimaryKey {
			get {
				return this.id.ToString();
			}
		}

		/// <summary>
		/// Sort comparers read the id through this getter.
		/// </summary>
		public int GetID()
		{
			return id;
		}

		/// <summary>
		/// idx is zero-based, 0 to 7 for slots 1 to 8; any other value returns 0.
		/// </summary>
		public int GetCardID(int idx)
		{
			int ret = 0;
			switch(idx)
			{
				case 0: ret = card_id1; break;
				case 1: ret = card_id2; break;
				case 2: ret = card_id3; break;
				case 3: ret = card_id4; break;
				case 4: ret = card_id5; break;
				case 5: ret = card_id6; break;
				case 6: ret = card_id7; break;
				case 7: ret = card_id8; break;
			}
			return ret;
		}

		/// <summary>
		/// Same zero-based slot numbering as GetCardID; out-of-range idx returns 0.
		/// </summary>
		public int GetCardLevel(int idx)
		{
			int ret = 0;
			switch(idx)
			{
				case 0: ret = card_level1; break;
				case 1: ret = card_level2; break;
				case 2: ret = card_level3; break;
				case 3: ret = card_level4; break;
				case 4: ret = card_level5; break;
				case 5: ret = card_level6; break;
				case 6: ret = card_level7; break;
				case 7: ret = card_level8; break;
			}
			return ret;
		}

		/// <summary>
		/// Throws InvalidCastException if a "set_id" search passes anything other than a boxed int.
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			switch ( searchObject ) {
			case "set_id":
				return (this.set_id == (int)obj);
			default:
				return false;	
			}
		}
		#endregion
		
		/////////////////////////////////////////////////
		/// Accesor
		/////////////////////////////////////////////////

		/// <summary>
		/// Gets the difficulty of AI.
		/// </summary>
		public AIDifficulty GetAILevel()
		{
			// No range check, so an ai_level outside the enum's values is cast through unchanged.
			return (AIDifficulty)ai_level;
		}
		
		/// <summary>
		/// Gets the identifier of lord spell card.
		/// </summary>
		/// <returns>The lord spell card identifier.</returns>
		public int GetLSCardID()
		{
			return this.lord_spell_card_id;
		}

		
		/////////////////////////////////////////////////
		/// Statics
		/////////////////////////////////////////////////
		public static EnemyDecksMasterData GetMaster(int primaryKey)
		{
			EnemyDecksMasterData thisMaster = null;
			EnemyDecksMasterList myList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EnemyDecksMasterData) as EnemyDecksMasterList;
			// Passes the key as the search option string, which the list does not handle, so the
			// list's default branch decides the result.
			thisMaster = myList.Search(primaryKey.ToString()) as EnemyDecksMasterData;
			
			return thisMaster;
		}
		

		/// <summary>
		/// Gets random master by set id
		/// </summary>
		/// <returns>The enemy decks master data that is chosen randomly from decks that have the specified set id</returns>
		/// <param name="setId">Set identifier.</param>
		public static EnemyDecksMasterData GetMasterFromSetID(int setId)
		{
			EnemyDecksMasterData[] thisMaster = null;
			EnemyDecksMasterList myList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EnemyDecksMasterData) as EnemyDecksMasterList;
			// Every deck whose set_id equals setId is collected.
			thisMaster = myList.SearchAll("set_id", setId) as EnemyDecksMasterData[];

			// Gets randam data from enemy_decks_master where set_id = setId
			int decksId = UnityEngine.Random.Range(0, thisMaster.Length);
			
			// The result array carries a trailing unused slot when there are several matches, so
			// the chosen entry can be null.
			return thisMaster[decksId];
		}

	}
	#endregion
}
