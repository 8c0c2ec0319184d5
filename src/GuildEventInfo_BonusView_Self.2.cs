/*
 * Builds the guild event personal-achievement reward view and shows one block per reward that has
 * a treasure box. SetUpAll rebuilds blockDatas through SetUpData, then clones the first block or
 * hides surplus blocks until the counts match, and fills blocks in order. SetUpData keeps the
 * member achievement rewards for the event's event_reward_id and sorts them by phase. For each one
 * it looks up its treasure box by id and pairs the two with the event's guild condition.
 */
using UnityEngine;
using System.Collections.Generic;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.BaseSystem.AB;

/// <summary>
/// 仕組み：
/// SetUpAll：データをセットしてから、ブロックのViewを更新する。
/// </summary>
public class GuildEventInfo_BonusView_Self : MonoBehaviour
{
	/// <summary>
	/// Clones come from index 0, so at least one block must already exist when data is present.
	/// Surplus blocks are only deactivated.
	/// </summary>
	public List<GuildEventInfo_BonusBlock_Self> bonusBlocks;
	public List<GuildEventInfo_BonusBlock_Self_ViewData> blockDatas;
	
	public void SetUpAll(GuildEventInfo guildEventInfo)
	{
		SetUpData(guildEventInfo);
		
		if (bonusBlocks.Count < blockDatas.Count) 
		{
			for(int i = bonusBlocks.Count; i < blockDatas.Count; i++)
			{
				GuildEventInfo_BonusBlock_Self block = GameObject.Instantiate(bonusBlocks[0]);
				block.transform.SetParent(bonusBlocks[0].transform.parent);
				block.transform.localScale = Vector3.one;
				block.transform.localEulerAngles = Vector3.zero;
				block.transform.localPosition = Vector3.zero;
				bonusBlocks.Add(block);
			}
		}
		else 
		{
			for(int i = blockDatas.Count; i < bonusBlocks.Count; i++)
			{
				bonusBlocks[i].gameObject.SetActive(false);
			}
		}
		
		for(int i = 0; i < blockDatas.Count; i ++) 
		{
			// Blocks hidden by an earlier, shorter result are turned back on before being filled.
			bonusBlocks[i].gameObject.SetActive(true);
			bonusBlocks[i].SetUpData(blockDatas[i]);
		}	
	}
	
	/// <summary>
	/// 渡されたギルドイベント情報と、
	/// サーバーから取得したデータを元に、このブロック用のデータをセットする
	/// </summary>
	public void SetUpData(GuildEventInfo guildEventInfo)
	{
		// Clearing stops a second call from appending to the old entries.
		if(blockDatas==null) blockDatas = new List<GuildEventInfo_BonusBlock_Self_ViewData>();
		else blockDatas.Clear();
		
		MultiDataList personalRewardList =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventAchievementRewards) as MultiDataList;
		MultiDataList boxDataList =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TreasureBoxMasterData) as MultiDataList;
		
		int eventRewardID = guildEventInfo.guild_event.event_reward_id;
		// 個人報酬から必要なデータを抜き出しておく
		MultiDataList guildPersonalRewardList =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventMemberAchievementRewards) as MultiDataList;
		List<GuildEventMemberAchievementReward> guildPersonalRewards = guildPersonalRewardList.GetDataAll<GuildEventMemberAchievementReward>((data) =>
		{
			GuildEventMemberAchievementReward pData = data as GuildEventMemberAchievementReward;
			return pData.event_reward_id == eventRewardID;
		});
		guildPersonalRewards.Sort((a,b)=>
		{
			// Subtracting phases gives ascending order. Example: phases 3, 1, 2 become 1, 2, 3, so
			// blocks appear in phase order.
			return a.phase - b.phase;
		});
		if (guildPersonalRewards != null && guildPersonalRewards.Count > 0)
		{
			for(int i = 0; i < guildPersonalRewards.Count; i++)
			{
				// Search is keyed by the reward's treasure_box_id converted to a string.
				TreasureBoxMasterData treasureBoxData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TreasureBoxMasterData)
					.Search(guildPersonalRewards[i].treasure_box_id.ToString()) as TreasureBoxMasterData;
				// Rewards without a treasure box are skipped, so there can be fewer blocks than
				// matched rewards.
				if (treasureBoxData != null)
				{
					GuildEventInfo_BonusBlock_Self_ViewData viewData = new GuildEventInfo_BonusBlock_Self_ViewData();
					// Every entry carries the same guild event condition from the passed info.
					viewData.guildCondition = guildEventInfo.guild_event_condition;
					viewData.masterRef_guildMemberAchievementRewards = guildPersonalRewards[i];
					viewData.masterRef_TreasureBox = treasureBoxData;
					blockDatas.Add(viewData);
				}
			}
		}
	}
}
