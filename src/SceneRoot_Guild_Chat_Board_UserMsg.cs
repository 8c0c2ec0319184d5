/*
 * Draws an ordinary member message on the guild chat board. After the base class fills the shared
 * fields, it sets the author's name, guild role and icon.
 */
using UnityEngine.UI;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Util;

using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;

public class SceneRoot_Guild_Chat_Board_UserMsg : SceneRoot_Guild_Chat_Board_Base
{
    [SerializeField] UserIcon m_UserIcon;

    //=============================================================================
    public override void UpdateView(ListItemChatBoardViewData listItemViewData)
    {
        base.UpdateView(listItemViewData);

        GuildMember memberData = listItemViewData.memberDataRef;
        GuildBoard boardData = listItemViewData.boardDataRef;

        // Nothing is set when there is no board data or no name text.
        if (boardData != null && txt_userName) {
            txt_userName.text = boardData.user_name;
            // A current member gets their role name and their own icon. Otherwise the icon saved
            // with the post is used, and the job text marks a former member.
            if (memberData != null && memberData.user != null)
            {
                GuildRoleData grd = GuildBase.GetGuildRole(memberData.guild_role_id);
                txt_userJob.text = (grd == null) ? string.Empty : grd.name;

                // アイコンの更新
                m_UserIcon.Setup(
                    this.listItemViewData.memberDataRef.user.icon_id
                );
            }
            else
            {
                m_UserIcon.Setup(
                    this.listItemViewData.boardDataRef.icon_id
                );
                txt_userJob.text = "元メンバー";
            }
        }

    }

    /// <summary>
    /// Only resets the scale to 1 when view data is present. The height is not computed.
    /// </summary>
    public override void UpdateViewHeight()
    {
        if( listItemViewData != null ){
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

    }
    //=============================================================================
}
