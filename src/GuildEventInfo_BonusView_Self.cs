/*
 * Builds and shows the personal (member) achievement rewards for a guild event. SetUpData picks
 * the pooled member reward rows with the event's reward id, orders them by phase, joins each to
 * its treasure box and the event's current condition, and fills blockDatas. SetUpAll calls
 * SetUpData first, then grows the block list by cloning the first block or hides surplus blocks,
 * and feeds each active block its row. It mirrors the guild-side view, differing only in the
 * reward master type and the row component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;
using Scramble.Lib.Api;

/// <summary>
/// Data for one row; guildCondition is the same event condition object on every row.
/// </summary>
public class GuildEventInfo_BonusBlock_Self_ViewData
{
	public GuildEventMemberAchievementReward masterRef_guildMemberAchievementRewards;
	public TreasureBoxMasterData masterRef_TreasureBox;
	public GuildEventCondition guildCondition;
}

/// <summary>
/// ギルドイベント情報ダイアログ > 個人側報酬情報.
/// </summary>
public class GuildEventInfo_BonusView_Self : MonoBehaviour {

	public List<GuildEventInfo_BonusBlock_Self> bonusBlocks;
	

	public List<GuildEventInfo_BonusBlock_Self_ViewData> blockDatas;

	
	public void SetUpAll( GuildEventInfo guildEventInfo )
	{
		this.SetUpData( guildEventInfo );
		
		// Clones are copies of bonusBlocks[0], so at least one block must exist when more rows are
		// needed.
		if ( bonusBlocks.Count < blockDatas.Count )
		{
			for ( int i = bonusBlocks.Count; i < blockDatas.Count; i++ )
			{
				GuildEventInfo_BonusBlock_Self newObj = GameObject.Instantiate( bonusBlocks[ 0 ] );
				newObj.transform.SetParent( bonusBlocks[ 0 ].transform.parent );
				newObj.transform.localScale = Vector3.one;
				newObj.transform.localEulerAngles = Vector3.zero;
				newObj.transform.localPosition = Vector3.zero;
				
				bonusBlocks.Add( newObj );
			}
		}
		else
		{
			// Surplus blocks are only hidden, never destroyed, so a later call can reuse them.
			for ( int i = blockDatas.Count; i < bonusBlocks.Count; i++ )
			{
				bonusBlocks[ i ].gameObject.SetActive( false );
			}
		}
		
		for ( int i = 0; i < blockDatas.Count; i++ )
		{
			// Reactivates rows that an earlier call with fewer rows had hidden.
			bonusBlocks[ i ].gameObject.SetActive( true );
			bonusBlocks[ i ].SetUpData( blockDatas[ i ] ); 
		}
	}

	public void SetUpData( GuildEventInfo guildEventInfo )
	{
		if ( blockDatas == null )
		{
			blockDatas = new List<GuildEventInfo_BonusBlock_Self_ViewData>();
		}
		else
		{
			// Clears the existing rows so results from a previous event do not carry over.
			blockDatas.Clear(); 
		}
		
		MultiDataList eventAchievementRewards = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildEventMemberAchievementRewards ) as MultiDataList;
		MultiDataList treasureBoxMasterDatas = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.TreasureBoxMasterData ) as MultiDataList;


		int evetRewardID = guildEventInfo.guild_event.event_reward_id;
		List<GuildEventMemberAchievementReward> achievementRewards = eventAchievementRewards.GetDataAll<GuildEventMemberAchievementReward>( 
			( AbstractData obj ) => 
			{
				GuildEventMemberAchievementReward rewardObj = obj as GuildEventMemberAchievementReward;
				return ( rewardObj.event_reward_id == evetRewardID );
			} 
		);
		if ( achievementRewards != null &&
				achievementRewards.Count > 0 )
		{
			achievementRewards.Sort( 
				( GuildEventMemberAchievementReward a, GuildEventMemberAchievementReward b ) => {
				// Sorts by phase, ascending; List.Sort keeps no guaranteed order among equal
				// phases.
				return a.phase - b.phase;
				} 
			);
		
			for ( int i = 0; i < achievementRewards.Count; i++ )
			{
				TreasureBoxMasterData item = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.TreasureBoxMasterData ).Search( achievementRewards[ i ].treasure_box_id.ToString() ) as TreasureBoxMasterData;
				// A missing treasure box skips that reward, so no row is made for it.
				if ( item != null )
				{
					GuildEventInfo_BonusBlock_Self_ViewData newBlockData = new GuildEventInfo_BonusBlock_Self_ViewData();
					newBlockData.guildCondition = guildEventInfo.guild_event_condition;
					newBlockData.masterRef_guildMemberAchievementRewards = achievementRewards[ i ];
					newBlockData.masterRef_TreasureBox = item;
					blockDatas.Add( newBlockData );
				}
			}

		}
	}
}
