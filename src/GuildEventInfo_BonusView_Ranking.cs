/*
 * Builds the guild event ranking reward view from the shared server data pool and shows one block
 * per reward entry. SetUpAll first calls SetUpData to rebuild blockDatas, then matches the number
 * of bonusBlocks to it and fills each block in order. When more blocks are needed it clones the
 * first block; surplus blocks are only hidden. SetUpData keeps the ranking rewards whose
 * event_reward_id matches the event, finds each one's reward table, and collects the reward master
 * records that table points to.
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
public class GuildEventInfo_BonusView_Ranking : MonoBehaviour
{
	/// <summary>
	/// Clones are made from index 0, so this list needs at least one block before SetUpAll runs
	/// when data is present. Blocks are reused across calls and never destroyed.
	/// </summary>
	public List<GuildEventInfo_BonusBlock_Ranking> bonusBlocks;
	public List<GuildEventInfo_BonusBlock_Ranking_ViewData> blockDatas;
	
	public void SetUpAll(GuildEventInfo guildEventInfo)
	{
		SetUpData(guildEventInfo);
		
		// Example: with 2 blocks and 4 data entries, clones are added for indices 2 and 3. With 5
		// blocks and 3 entries, indices 3 and 4 are hidden.
		if (bonusBlocks.Count < blockDatas.Count) 
		{
			for(int i = bonusBlocks.Count; i < blockDatas.Count; i++)
			{
				GuildEventInfo_BonusBlock_Ranking block = GameObject.Instantiate(bonusBlocks[0]);
				block.transform.SetParent(bonusBlocks[0].transform.parent);
				block.transform.localScale = Vector3.one;
				// SetParent keeps the world transform, so the local values are reset afterwards to
				// give the clone the parent's default placement.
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
			// Reactivation is needed because a block hidden by an earlier call with fewer entries
			// may be reused here.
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
		// Clearing first stops repeated calls from appending to the previous results.
		if(blockDatas==null) blockDatas = new List<GuildEventInfo_BonusBlock_Ranking_ViewData>();
		else blockDatas.Clear();
		
		MultiDataList rankRewardList =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventRankingRewards) as MultiDataList;
		MultiDataList rankRewardTableList =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildEventRewardTables) as MultiDataList;
		MultiDataList rewardDataList =  ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RewardMasterData) as MultiDataList;
		
		int eventRewardID = guildEventInfo.guild_event.event_reward_id;
		// ランキング報酬から必要なデータを抜き出しておく
		List<GuildEventRankingReward> guildRankRewards = rankRewardList.GetDataAll<GuildEventRankingReward>((data)=>
		{
			GuildEventRankingReward pData = data as GuildEventRankingReward;
			return pData.event_reward_id == eventRewardID;
		});
		// When no reward matches the event, blockDatas stays empty and SetUpAll hides every block.
		if (guildRankRewards != null && guildRankRewards.Count > 0)
		{
			for(int i = 0; i < guildRankRewards.Count; i++)
			{
				GuildEventInfo_BonusBlock_Ranking_ViewData viewData = new GuildEventInfo_BonusBlock_Ranking_ViewData();
				viewData.masterRef_rankingReward = guildRankRewards[i];
				// ランキング報酬テーブルを検索
				viewData.masterRef_rankingRewardTable = rankRewardTableList.GetData<GuildEventRewardTable>((data) =>
				{
					GuildEventRewardTable pData = data as GuildEventRewardTable;
					// The table is matched on the ranking reward's id, not on its event_reward_id.
					return pData.guild_event_reward_table_id == viewData.masterRef_rankingReward.id;
				});
				// If no table is found, masterRef_rewards is left unset, but the entry is still
				// added, so a block is still shown for it.
				if (viewData.masterRef_rankingRewardTable != null) 
				{
					viewData.masterRef_rewards = rewardDataList.GetDataAll<RewardMasterData>((data) =>
					{
						RewardMasterData pData = data as RewardMasterData;
						// Each record is tested once against all five ids. A record is collected
						// if it matches any of them, so a repeated id still yields that record
						// only once.
						return pData.id == viewData.masterRef_rankingRewardTable.reward_id1 ||
							pData.id == viewData.masterRef_rankingRewardTable.reward_id2 ||
							pData.id == viewData.masterRef_rankingRewardTable.reward_id3 ||
							pData.id == viewData.masterRef_rankingRewardTable.reward_id4 ||
							pData.id == viewData.masterRef_rankingRewardTable.reward_id5;
					});
				}
				blockDatas.Add(viewData);
				
			}
		}
	}
}
