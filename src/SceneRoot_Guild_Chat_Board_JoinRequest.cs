/*
 * Shows a guild join request in chat that members whose role has the reject-join authority can
 * approve or reject. UpdateView enables both buttons while the entry is unprocessed and covers
 * them with a mask when the viewer's role lacks that authority. Each click disables both buttons,
 * checks the authority again and starts HttpReqeust_ConfirmJoint. That coroutine calls the approve
 * or reject API, marks the entry processed and reloads recent chat. The isProcessConfirmJoin flag
 * keeps at most one such request running per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using Scramble.Lib.Api;

/// <summary>
/// ギルドへの加入リクエストを承認・拒否する
/// </summary>
public class SceneRoot_Guild_Chat_Board_JoinRequest : SceneRoot_Guild_Chat_Board_Base
{
    public MenuParts_ButtonSwitch switchBtn_confirm;
    public Button btn_confirm;
    public MenuParts_ButtonSwitch switchBtn_reject;
    public Button btn_reject;
    public Text txt_confirmMessage;

    /// <summary>
    /// Declared but not read in the code shown; the authority checks look up the role afresh each
    /// time.
    /// </summary>
    GuildRoleData myRoleData;
    public Image mask_NoActiveButton;
    public Text txt_confirmJoin;
    public Text txt_rejectJoin;

    bool isProcessConfirmJoin;
    public override void OnAwake()
    {
        base.OnAwake();
        // Listeners are cleared first so repeated awakes do not stack handlers and send duplicate
        // requests.
        btn_confirm.onClick.RemoveAllListeners();
        btn_reject.onClick.RemoveAllListeners();

        btn_confirm.onClick.AddListener(() =>
        {
            OnConfirmJoinRequest();
        });

        btn_reject.onClick.AddListener(() =>
        {
            OnRejectJoinRequest();
        });

        // Starts with both labels off and the mask on, until UpdateView finds the viewer has
        // authority.
        txt_confirmJoin.enabled = false;
        txt_rejectJoin.enabled = false;
        mask_NoActiveButton.enabled = true;      
    }


    public override void UpdateView(ListItemChatBoardViewData listItemViewData)
    {
        base.UpdateView(listItemViewData);
        // The processed flag lives on the view data rather than on this item, so a reused list
        // item still shows a handled request as disabled.
        switchBtn_confirm.SwitchButton(!listItemViewData.IsProcessed);
        switchBtn_reject.SwitchButton(!listItemViewData.IsProcessed);

        GuildMember guildMember = listItemViewData.memberDataRef;
        GuildBoard boardData = listItemViewData.boardDataRef;

        if (boardData != null)
        {
            if (txt_userName)
            {
                txt_userName.text = boardData.user_name;
            }


            GuildMember myOwnMemberData = GuildBase.GetMyGuildMember();
            bool isActive = false;
            if (myOwnMemberData != null)
            {
                GuildRoleData roleData = Scramble.Game.Master.GuildBase.GetGuildRole(myOwnMemberData.guild_role_id);
                // The same HasAuth_rejectUserJoin check gates both approve and reject. Without it,
                // the mask covers the buttons.
                if (roleData != null && roleData.HasAuth_rejectUserJoin())
                {
                    isActive = true;
                }
            }


            mask_NoActiveButton.enabled = !isActive;

            var nowTime = UnixTime.FromDateTime(System.DateTime.Now);

            UpdateViewHeight();
        }
    }

    void OnConfirmJoinRequest()
    {
        // The buttons are switched off before the authority check. If the check fails, they stay
        // off until the next UpdateView.
        switchBtn_confirm.SwitchButton(false);
        switchBtn_reject.SwitchButton(false);

        GuildMember myOwnMemberData = GuildBase.GetMyGuildMember();
        if (myOwnMemberData != null)
        {
            GuildRoleData roleData = Scramble.Game.Master.GuildBase.GetGuildRole(myOwnMemberData.guild_role_id);
            if (roleData != null && roleData.HasAuth_rejectUserJoin())
            {
                if (listItemViewData.boardDataRef != null)
                {
                    int guildChatID = listItemViewData.boardDataRef.id;
                    StartCoroutine(HttpReqeust_ConfirmJoint(true, guildChatID));
                }
            }
        }
    }


    void OnRejectJoinRequest()
    {
        // A processed entry ignores further reject clicks before any button state changes.
        if (listItemViewData.IsProcessed)
        {
            return;
        }

        switchBtn_confirm.SwitchButton(false);
        switchBtn_reject.SwitchButton(false);

        GuildMember myOwnMemberData = GuildBase.GetMyGuildMember();
        if (myOwnMemberData != null)
        {
            GuildRoleData roleData = Scramble.Game.Master.GuildBase.GetGuildRole(myOwnMemberData.guild_role_id);
            if (roleData != null && roleData.HasAuth_rejectUserJoin())
            {
                if (listItemViewData.boardDataRef != null)
                {
                    int guildChatID = listItemViewData.boardDataRef.id;
                    StartCoroutine(HttpReqeust_ConfirmJoint(false, guildChatID));
                }
            }
        }
    }

    IEnumerator HttpReqeust_ConfirmJoint(bool isConfirmJoin, int guildChatID)
    {
        // A second start while a request is running ends immediately, without touching the loading
        // overlay.
        if (isProcessConfirmJoin)
        {
            yield break;
        }

        isProcessConfirmJoin = true;

        // The loading overlay stays up until the chat reload finishes, and is then removed in the
        // last steps.
        Menu_NowLoading.Instance.Setup_Connecting();

        if (isConfirmJoin)
        {
            yield return StartCoroutine(Apis.Api_Guild_JoinRequestApprove(guildChatID));
        }
        else
        {
            yield return StartCoroutine(Apis.Api_Guild_JoinRequestReject(guildChatID));
        }
        // Marked processed before the reload, so the rebuilt list item shows both buttons
        // disabled.
        listItemViewData.IsProcessed = true;
        yield return StartCoroutine(listItemRef.chatViewRef.GetRecentChatDataToChatListView(true, false, false));
        yield return null;
        Menu_NowLoading.Instance.Deactive(true);
        // The guard is cleared only after the overlay is removed, so clicks during the whole
        // exchange are ignored.
        isProcessConfirmJoin = false;
    }

    /// <summary>
    /// The ContextMenu attribute lets this be run from the Unity inspector. It hides this item's
    /// entry in the chat scroll view, passing 2f as the second argument.
    /// </summary>
    [ContextMenu("On Hidden")]
    public void OnHiddenSelf()
    {
        listItemRef.chatViewRef.infinityScrollView_chat.OnHidden(listItemViewData, 2f);
    }
}
