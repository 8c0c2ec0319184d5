/*
 * A serializable group of reward icon, name text and count text. Reset hides the icon and blanks
 * both texts, skipping any unassigned field.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GuildEvent_Reward_UIGroup
{
	public MenuParts_ItemIcon rewardIcon;
	public Text txt_rewardName;
	public Text txt_rewardCount;


	public void Reset()
	{		
		if ( rewardIcon != null )
		{
			rewardIcon.gameObject.SetActive( false );
		}
		if ( txt_rewardName != null )
		{
			txt_rewardName.text = string.Empty;
		}
		if ( txt_rewardCount != null )
		{
			txt_rewardCount.text = string.Empty;
		}
	}
}
