/*
 * Builds and shows the guild achievement rewards for an event. SetUpData filters the pooled reward
 * master rows by the event's reward id, sorts them by phase, and pairs each with its treasure box
 * and the guild's current condition, storing the rows in blockDatas. SetUpAll then sizes the block
 * list to match, cloning the first block or hiding extras, and hands each block its row. SetUpAll
 * calls SetUpData itself, so callers need only that one entry point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Scramble.Lib.Api;
using Scramble.Game.Master;


/// <summary>
/// Data for one row: the reward master row, its treasure box, and the event condition, which is the
/// same object on every row.
/// </summary>
public class GuildEventInfo_BonusBlock_Guild_ViewData
{
	public GuildEventAchievementReward masterRef_guildAchievementRewards;
	public TreasureBoxMasterData masterRef_TreasureBox;
	public GuildEventCondition guildCondition;
}

/// <summary>
/// ギルドイベント情報ダイアログ > 報酬情報タブ.
/// </summary>
public class GuildEventInfo_BonusView_Guild : MonoBehaviour {

	public List<GuildEventInfo_BonusBlock_Guild> bonusBlocks;
	
	public List<GuildEventInfo_BonusBlock_Guild_ViewData> blockDatas;

	public void SetUpAll( GuildEventInfo guildEventInfo )
	{
		this.SetUpData( guildEventInfo );
		
		// bonusBlocks[0] is the template for clones, so the list needs at least one block whenever
		// the rows outnumber the blocks.
		if ( bonusBlocks.Count < blockDatas.Count )
		{
			for ( int i = bonusBlocks.Count; i < blockDatas.Count; i++ )
			{
				GuildEventInfo_BonusBlock_Guild newObj = GameObject.Instantiate( bonusBlocks[ 0 ] );
				// Each clone joins the template's parent, with its local scale, rotation and
				// position reset.
				newObj.transform.SetParent( bonusBlocks[ 0 ].transform.parent );
				newObj.transform.localScale = Vector3.one;
				newObj.transform.localEulerAngles = Vector3.zero;
				newObj.transform.localPosition = Vector3.zero;
				
				bonusBlocks.Add( newObj );
			}
		}
		else
		{
			for ( int i = blockDatas.Count; i < bonusBlocks.Count; i++ )
			{
				bonusBlocks[ i ].gameObject.SetActive( false );
			}
		}
		
		// Rows in use are reactivated each time, because a previous call may have hidden them.
		for ( int i = 0; i < blockDatas.Count; i++ )
		{
			bonusBlocks[ i ].gameObject.SetActive( true );
			bonusBlocks[ i ].SetUpData( blockDatas[ i ] ); 
		}
	}

	public void SetUpData( GuildEventInfo guildEventInfo )
	{
		if ( blockDatas == null )
		{
			blockDatas = new List<GuildEventInfo_BonusBlock_Guild_ViewData>();
		}
		else
		{
			// The list is reused and emptied, so every call rebuilds all rows.
			blockDatas.Clear(); 
		}
		
		MultiDataList eventAchievementRewards = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.GuildEventAchievementRewards ) as MultiDataList;
		MultiDataList treasureBoxMasterDatas = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.TreasureBoxMasterData ) as MultiDataList;

		
		int evetRewardID = guildEventInfo.guild_event.event_reward_id;
		List<GuildEventAchievementReward> achievementRewards = eventAchievementRewards.GetDataAll<GuildEventAchievementReward>( 
			( AbstractData obj ) => 
			{
				GuildEventAchievementReward rewardObj = obj as GuildEventAchievementReward;
				return ( rewardObj.event_reward_id == evetRewardID );
			} 
		);
		if ( achievementRewards != null &&
		    	achievementRewards.Count > 0 )
		{
			achievementRewards.Sort( 
				( GuildEventAchievementReward a, GuildEventAchievementReward b ) => {
				// Sorts in ascending phase order, so phase 1 comes before phase 2.
				return a.phase - b.phase;
				} 
			);
		
			for ( int i = 0; i < achievementRewards.Count; i++ )
			{
				TreasureBoxMasterData item = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.TreasureBoxMasterData ).Search( achievementRewards[ i ].treasure_box_id.ToString() ) as TreasureBoxMasterData;
				// A reward whose treasure box id is not found in the pool is dropped, so
				// blockDatas can be shorter than the filtered list.
				if ( item != null )
				{
					GuildEventInfo_BonusBlock_Guild_ViewData newBlockData = new GuildEventInfo_BonusBlock_Guild_ViewData();
					newBlockData.guildCondition = guildEventInfo.guild_event_condition;
					newBlockData.masterRef_guildAchievementRewards = achievementRewards[ i ];
					newBlockData.masterRef_TreasureBox = item;
					blockDatas.Add( newBlockData );
				}
			}
		
		}
	}
}
