/*
 * Fills one personal achievement row with the same progress logic as the guild-side block. Here
 * the bar measures the member's own score against the member reward's point range.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

/// <summary>
/// ギルドイベント情報ダイアログ > 個人側報酬情報.
/// </summary>
public class GuildEventInfo_BonusBlock_Self : MonoBehaviour {

	public Text txt_clearCondition;
	public Text txt_rewardName;
	public Slider slider_achievement;
	public Text txt_achievement;
	
	
	public void SetUpData( GuildEventInfo_BonusBlock_Self_ViewData pViewData )
	{
		this.txt_clearCondition.text = pViewData.masterRef_guildMemberAchievementRewards.description;
		
		// Without a condition, the slider and label keep their previous values.
		if ( pViewData.guildCondition != null )
		{
			// Lower bounds under 1 count as 1. With lower 5 and upper 14 the range holds 10
			// points, so a score of 7 gives gap 3, slider 0.3 and "3/10".
			int lower = ( pViewData.masterRef_guildMemberAchievementRewards.lower_point < 1 ) ? 1 : pViewData.masterRef_guildMemberAchievementRewards.lower_point;
			int upper = pViewData.masterRef_guildMemberAchievementRewards.upper_point;
			int cPoint = pViewData.guildCondition.member_score;
	
			int max = ( upper - lower + 1 );
			if ( max <= 0 )
			{
				this.slider_achievement.value = 1.0f;
				this.txt_achievement.text = string.Empty;
			}
			else
			{
				if ( cPoint >= lower )
				{
					// Scores above upper are capped and shown as "max/max".
					if ( cPoint > upper )
					{
						// 全て達成済み.
						this.slider_achievement.value = 1.0f;
						txt_achievement.text = ( string.Empty + max + "/" + max );
					}
					else
					{
						int currentGap = cPoint - lower + 1;
						this.slider_achievement.value = 1.0f * currentGap / max;
						txt_achievement.text = ( string.Empty + currentGap + "/" + max );
					}
				}
				else
				{
					// まだ達成していない.
					this.slider_achievement.value = 0;
					this.txt_achievement.text = ( string.Empty + 0 + "/" + max );
				}
			}
		}
		
		
	}
}
