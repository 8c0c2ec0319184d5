/*
 * Draws one ranking-reward tier: a rank-range label plus one UI group per reward slot, filled from
 * the rewards list in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

/// <summary>
/// View data for one ranking tier; the block reads only the rank bounds and the rewards list.
/// </summary>
public class GuildEventInfo_BonusBlock_Ranking_ViewData
{
	public GuildEventRankingReward masterRef_rankingReward;
	
	public GuildEventRewardTable masterRef_rankingRewardTable;

    public List<RewardMasterData> masterRef_rewards;
}

/// <summary>
/// ギルドイベント情報ダイアログ > ランキング報酬情報.
/// </summary>
public class GuildEventInfo_BonusBlock_Ranking : MonoBehaviour {
	
	public Text txt_rankinRange;
	
	public List<GuildEvent_Reward_UIGroup> rewardUIGroups;
	
	
	public void SetUpData( GuildEventInfo_BonusBlock_Ranking_ViewData pViewData )
	{
		if ( pViewData != null &&
		    pViewData.masterRef_rankingReward != null )
		{
			// The rank bounds go straight into the format, so rank_from 1 and rank_to 10 give
			// "1位～10位". A missing tier leaves the label empty.
			txt_rankinRange.text = string.Format( "{0}位～{1}位", pViewData.masterRef_rankingReward.rank_from, pViewData.masterRef_rankingReward.rank_to );
		}
		else
		{
			txt_rankinRange.text = string.Empty;
		}
		
		// Reward slots that have no matching reward are reset and hidden. rewardIcon must be
		// assigned when data is present.
		for ( int i = 0; i < rewardUIGroups.Count; i++ )
		{
	        // Slot i gets reward i, so rewards beyond the number of slots are not shown.
	        if (pViewData != null && pViewData.masterRef_rewards != null && i < pViewData.masterRef_rewards.Count)
	        {
		        RewardMasterData rewardData = pViewData.masterRef_rewards [i];
                rewardUIGroups[i].txt_rewardName.text = (string.Empty + rewardData.name);
		        // The count is prefixed with "x", so quantity 3 shows "x3".
		        rewardUIGroups[i].txt_rewardCount.text = ("x" + rewardData.quantity);
		        MenuParts_ItemIcon menuParts_ItemIcon = rewardUIGroups[i].rewardIcon;
		        menuParts_ItemIcon.SetupIconWithRewardMasterData(rewardData);
	        }
	        else
	        {
		        rewardUIGroups [i].Reset ();
	        }
		}
	}
}
