/*
 * Shows the player's name, guild name and guild icon from Model.Player's userData. If userData is
 * null, nothing changes. An icon ID of -1 hides the icon; any other ID loads a sprite through
 * ListItemGuildIconSelect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
	/// <summary>
	/// プレイヤー情報を表示するView
	/// </summary>
	public class PlayerInfoView : MonoBehaviour
	{
		[SerializeField]
		private Text m_userName;			// ユーザ名表示
		[SerializeField]
		private Text m_guildName;			// ギルド名表示
		[SerializeField]
		private Image m_guildIcon;			// ギルドアイコン表示
		
		/// <summary>
		/// プレイヤーの情報を表示させる
		/// </summary>
		public void SetPlayerInfo( Model.Player player )
		{
			if (player.userData != null)
			{
				this.m_userName.text = player.userData.name;
				this.m_guildName.text = player.userData.GetGuildName();
				// ギルドアイコンのIDを表示させる
				this.SetIcon(player.userData.GuildIconId());
			}
		}
		/// <summary>
		/// ギルドアイコン表示用のIDを指定する
		/// </summary>
		void SetIcon(int iconID)
		{
			// -1 means no icon, so the image is hidden instead of being given a sprite.
			if (iconID == -1)
			{
				this.m_guildIcon.gameObject.SetActive(false);
			}
			else
			{
				// いったん同じセッターを使いまわす
				this.m_guildIcon.sprite =ListItemGuildIconSelect.GetGuildIcon_Sprite(iconID, 0);
			}
		}
	}
}
