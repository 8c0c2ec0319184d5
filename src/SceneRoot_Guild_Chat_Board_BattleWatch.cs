/*
 * Shows a guild chat entry for a simulation battle between two members: each side's character
 * image, level and name, plus the time elapsed since the battle started. UpdateView clears the
 * cached mimicChatInfo and first sets the time from the board entry's creation time. It then
 * searches for the mimic battle info whose chat_id equals the board id. If one is found, it
 * switches the time to battle_start_at and resolves both players through the guild member list;
 * otherwise it shows question-mark placeholders. OnUpdateTimeInfo refreshes the time label using
 * the same source order, and both profile buttons read the cached record.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneRoot_Guild_Chat_Board_BattleWatch : SceneRoot_Guild_Chat_Board_Base
{
    public Image img_userLord;
    public Text txt_userLevel;
    public Text txt_name_user1;

    public Image img_enemyUserLord;
    public Text txt_enemyUserLevel;
    public Text txt_enemyUserName;

    public Button btn_ShowEnemyUserProfile;
    public Text txt_battleTime;

    /// <summary>
    /// Set by UpdateView and read by the profile handlers and OnUpdateTimeInfo. Null means no
    /// battle record matched, so those handlers fall back or do nothing.
    /// </summary>
    private GuildMimicBattleChatInfo mimicChatInfo { get; set; }

    public override void OnAwake()
    {
        if (btn_ShowUserProfile != null)
        {
            btn_ShowUserProfile.onClick.AddListener(() =>
            {
                ShowLeftUserProfile();
            });
        }

        if (btn_ShowEnemyUserProfile != null)
        {
            btn_ShowEnemyUserProfile.onClick.AddListener(() =>
            {
                ShowRightProfile();
            });
        }
    }

    public void ShowLeftUserProfile()
    {
         if (mimicChatInfo != null && mimicChatInfo.user_battle_history != null && mimicChatInfo.enemy_battle_history != null)
        {
            UserData myUserData = GuildBase.GetMyUserData();
            // Sides are chosen by comparing the viewer's id with the enemy history's user id. If
            // the viewer is the enemy-history player, that player is shown on the left.
            bool isUserHost = myUserData.id == mimicChatInfo.enemy_battle_history.user_id;
            var userId = isUserHost ? mimicChatInfo.enemy_battle_history.user_id : mimicChatInfo.user_battle_history.user_id;

            ShowGuildMemberProfile(userId);
        }
    }

    public void ShowRightProfile()
    {
        if (mimicChatInfo != null && mimicChatInfo.user_battle_history != null && mimicChatInfo.enemy_battle_history != null)
        {
            UserData myUserData = GuildBase.GetMyUserData();
            bool isUserHost = myUserData.id == mimicChatInfo.enemy_battle_history.user_id;
            // Mirror of the left handler: the right column shows whichever history the left one
            // did not.
            var userId = isUserHost ? mimicChatInfo.user_battle_history.user_id : mimicChatInfo.enemy_battle_history.user_id;

            ShowGuildMemberProfile(userId);
        }
    }

    public override void UpdateView(ListItemChatBoardViewData listItemViewData)
    {
        base.UpdateView(listItemViewData);
        // Cleared before the lookup so a reused item with no match does not keep a previous
        // entry's battle.
        mimicChatInfo = null;
        GuildMember guildMember = listItemViewData.memberDataRef;
        GuildBoard boardData = listItemViewData.boardDataRef;

        if (boardData != null)
        {
            //開始日時
            txt_battleTime.text = ServerSyncTimeUtil.GetBeforeNowTimeString(boardData.created_at).Replace("前", string.Empty);

            //モック対戦情報
            int guildBoardID = boardData.id;
            var mimicChatInfos = GuildBase.GetSelfGuildMimicBattleInfos();
            // A null or empty array skips the search and leaves the cache null.
            if (mimicChatInfos != null && mimicChatInfos.Length > 0)
            {
                List<GuildMimicBattleChatInfo> mimicLists = new List<GuildMimicBattleChatInfo>(mimicChatInfos);
                mimicChatInfo = mimicLists.Find(delegate (GuildMimicBattleChatInfo obj)
                {
                    return obj.chat_id == guildBoardID;
                });
            }

            if (mimicChatInfo != null)
            {
                UserData myUserData = GuildBase.GetMyUserData();
                // True when the viewer is the enemy-history player. It flips every left/right
                // choice below so the viewer appears on the left.
                bool isUserHost = myUserData.id == mimicChatInfo.enemy_battle_history.user_id;

                //開始日時
                txt_battleTime.text = ServerSyncTimeUtil.GetBeforeNowTimeString(mimicChatInfo.battle_start_at).Replace("前", string.Empty);

                int userId_player_host = mimicChatInfo.user_battle_history.user_id;
                int userId_player_guest = mimicChatInfo.enemy_battle_history.user_id;

                var myGuildMembors = GuildBase.GetSelfGuildMembers();
                List<GuildMember> guildMembers = new List<GuildMember>(myGuildMembors);

                // A member matches only when both its user id and its guild member id equal the
                // record's values. Otherwise the result is null and that side uses the fallback
                // branch.
                GuildMember guildMember_host = guildMembers.Find(delegate (GuildMember obj)
                {
                    return obj.user != null && obj.user.id == userId_player_host && obj.id == mimicChatInfo.guild_member_id;
                });

                GuildMember guildMember_guest = guildMembers.Find(delegate (GuildMember obj)
                {
                    return obj.user != null && obj.user.id == userId_player_guest && obj.id == mimicChatInfo.enemy_guild_member_id;
                });

                GuildMember guildMember_user = isUserHost ? guildMember_guest : guildMember_host;
                GuildMember guildMember_enemy = isUserHost ? guildMember_host : guildMember_guest;

                // The levels come from the battle record, not from the member data, so they appear
                // in both the matched and the fallback branches.
                int userLevel = isUserHost ? mimicChatInfo.enemy_level : mimicChatInfo.user_level;
                int enemylevel = isUserHost ? mimicChatInfo.user_level : mimicChatInfo.enemy_level;

                if (guildMember_user != null && guildMember_user.user != null)
                {
                    // With a matching member, the image comes from that member's icon id. The
                    // fallback branch passes -1 and takes the name from the battle history
                    // instead.
                    img_userLord.sprite = listItemRef.chatViewRef.GetCharaImageBattle(guildMember_user.user.icon_id);
                    txt_userLevel.text = "Lv."+ userLevel;

                    txt_userName.text = guildMember_user.user.name;
                }
                else
                {
                    img_userLord.sprite = listItemRef.chatViewRef.GetCharaImageBattle(-1);
                    txt_userLevel.text = "Lv." + userLevel;

                    // Rich text is turned off before the name from the battle history is written,
                    // so any markup in it shows as plain characters. The setting stays off for
                    // later entries this item displays.
                    txt_userName.supportRichText = false;
                    txt_userName.text = isUserHost ? mimicChatInfo.enemy_battle_history.user_name : mimicChatInfo.user_battle_history.user_name;
                }

                if (guildMember_enemy != null && guildMember_enemy.user != null)
                {
                    img_enemyUserLord.sprite = listItemRef.chatViewRef.GetCharaImageBattle(guildMember_enemy.user.icon_id);
                    txt_enemyUserLevel.text = "Lv." + enemylevel;

                    // The same rich-text guard is applied here before the member's own name is
                    // written.
                    txt_enemyUserName.supportRichText = false;
                    txt_enemyUserName.text = guildMember_enemy.user.name;
                }
                else
                {
                    img_enemyUserLord.sprite = listItemRef.chatViewRef.GetCharaImageBattle(-1);
                    txt_enemyUserLevel.text = "Lv." + enemylevel;

                    txt_enemyUserName.text = isUserHost ? mimicChatInfo.user_battle_history.user_name : mimicChatInfo.enemy_battle_history.user_name;
                }
            }
            else
            {
                // With no matching record, both sides show placeholders. The images keep whatever
                // they showed before.
                txt_userLevel.text = "Lv.???";
                txt_userName.text = "???";
                txt_enemyUserLevel.text = "Lv.???";
                txt_enemyUserName.text = "???";
            }

        }
    }

    /// <summary>
    /// Refreshes only the time label. It prefers the battle start time when a record is cached and
    /// otherwise uses the board creation time. It skips the update when the label is not assigned.
    /// </summary>
    public override void OnUpdateTimeInfo()
    {
        base.OnUpdateTimeInfo();
        if (listItemViewData != null)
        {
            GuildBoard boardData = listItemViewData.boardDataRef;
            if (boardData != null && txt_battleTime)
            {
                if (mimicChatInfo != null)
                {
                    txt_battleTime.text = ServerSyncTimeUtil.GetBeforeNowTimeString(mimicChatInfo.battle_start_at).Replace("前", string.Empty);
                }
                else
                {
                    txt_battleTime.text = ServerSyncTimeUtil.GetBeforeNowTimeString(boardData.created_at).Replace("前", string.Empty);
                }
            }
        }
    }
}
