/*
 * Renders a guild chat board entry that recruits an opponent for a simulation battle and lets
 * other members join it. UpdateView fills in the poster's name and guild role. When a
 * Simulation-type battle master record matches the recruit battle ID, it also adds a rule line. It
 * then shows the self header on the viewer's own post and enables the join button only on posts by
 * others. A join click passes the board data up through the list item and chat view to the guild
 * scene root.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;

public class SceneRoot_Guild_Chat_Board_BattleRequest : SceneRoot_Guild_Chat_Board_Base
{
    public Image header_self;
    public Button btn_mimicBattleJoin;
    public MenuParts_ButtonSwitch swtichBtn_mimicBattleJoin;

    public GameObject group_BattleRule;
    public Text txt_BattleRule;
    public override void OnAwake()
    {
        base.OnAwake();
        // The listener is added once at awake. JoinMimicBattle reads listItemViewData when
        // clicked, so it acts on whichever entry UpdateView last received.
        btn_mimicBattleJoin.onClick.AddListener(() =>
        {
            JoinMimicBattle();
        });
    }

    public override void UpdateView(ListItemChatBoardViewData listItemViewData)
    {
        base.UpdateView(listItemViewData);
        GuildMember guildMember = listItemViewData.memberDataRef;
        GuildBoard boardData = listItemViewData.boardDataRef;

        // Both flags start false, so a null board entry leaves the self header hidden and the join
        // button switched off.
        bool isJoinable = false;
        bool isMyItem = false;
        // Hidden first so a reused list item does not keep the previous entry's rule line. It is
        // shown again only when a matching battle record is found.
        group_BattleRule.SetActive(false);
        if (boardData != null)
        {
            if (txt_userName)
            {
                GuildMimicBattleData mimicBattleData = GuildBase.GetMimicBattleData_ByChatID(boardData.id);

                int mimicBattleID = boardData.GetMimicRecruitBattleID();


                // Finds the battle master record that both has the Simulation event type and has
                // the recruit battle ID, or null if there is none.
                var tBattleData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleMasterData).GetData<BattleMasterData>(delegate (AbstractData obj)
                {
                    BattleMasterData battleData = obj as BattleMasterData;
                    return battleData.event_type_enum == BattleMasterData.eEventType.Simulation && battleData.id == mimicBattleID;
                });


                if (tBattleData != null)
                {
                    group_BattleRule.SetActive(true);
                    // A null or empty description shows the fallback word instead of leaving the
                    // rule blank.
                    txt_BattleRule.text = string.Format("対戦ルール：<color=#00ffff>{0}</color>", string.IsNullOrEmpty(tBattleData.description)?"なし":tBattleData.description);
                }


                txt_userName.text = boardData.user_name;

                if (guildMember != null && guildMember.user != null)
                {
                    GuildRoleData roleData = GuildBase.GetGuildRole(guildMember.guild_role_id);
                    txt_userJob.text = (roleData == null ? string.Empty : roleData.name);
                }
                else
                {
                    txt_userJob.text = string.Empty;
                }
            }


            // Compares the viewer's user id with the poster's, so exactly one of the two flags
            // becomes true whenever a board entry exists.
            if (GuildBase.GetMyUserData().id != boardData.user_id)
            {
                isJoinable = true;
            }
            else
            {
                isMyItem = true;
            }
        }

        header_self.gameObject.SetActive(isMyItem);
        swtichBtn_mimicBattleJoin.SwitchButton(isJoinable);
    }

    private void JoinMimicBattle()
    {
        var former_boardData = listItemViewData.boardDataRef;
        // Each link of the reference chain is checked, so a click on an item with no guild scene
        // root attached does nothing.
        if (former_boardData != null && this.listItemRef != null && this.listItemRef.chatViewRef != null && this.listItemRef.chatViewRef.sceneRoot_GuildRef != null)
        {
            this.listItemRef.chatViewRef.sceneRoot_GuildRef.JoinBattleRoom(former_boardData);
        }
    }
}
