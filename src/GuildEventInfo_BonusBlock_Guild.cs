/*
 * Fills one guild-side achievement row. It shows the reward's condition text and, when the guild's
 * current condition is known, turns the guild score into a progress bar and an "n/max" label over
 * the reward's point range.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

/// <summary>
/// ギルドイベント情報ダイアログ > ギルド側報酬情報.
/// </summary>
public class GuildEventInfo_BonusBlock_Guild : MonoBehaviour {

	public Text txt_clearCondition;
	public Text txt_rewardName;
	public Slider slider_achievement;
	public Text txt_achievement;
	
	
	public void SetUpData( GuildEventInfo_BonusBlock_Guild_ViewData pViewData )
	{
		this.txt_clearCondition.text = pViewData.masterRef_guildAchievementRewards.description;

		// With no guild condition, the slider and label keep whatever values they had before.
		if ( pViewData.guildCondition != null )
		{
			// A lower bound below 1 counts as 1. For example, lower 0 and upper 10 give max 10,
			// and a score of 4 gives gap 4, slider 0.4 and "4/10".
			int lower = ( pViewData.masterRef_guildAchievementRewards.lower_point < 1 ) ? 1 : pViewData.masterRef_guildAchievementRewards.lower_point;
			int upper = pViewData.masterRef_guildAchievementRewards.upper_point;
			int cPoint = pViewData.guildCondition.guild_score;
	
			int max = ( upper - lower + 1 );
			// An empty range, where upper is below lower, shows a full bar and no label.
			if ( max <= 0 )
			{
				this.slider_achievement.value = 1.0f;
				this.txt_achievement.text = string.Empty;
			}
			else
			{
				if ( cPoint >= lower )
				{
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
