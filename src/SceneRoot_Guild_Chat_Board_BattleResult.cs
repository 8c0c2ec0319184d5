/*
 * Shows the result of a finished simulation battle posted in guild chat. Each side gets its icon,
 * score, win/draw/lose image, name, level, rank and arena point, and buttons open either side's
 * profile or the full battle history dialog. UpdateView finds the mimic battle info whose chat_id
 * equals the board entry id and caches it in _mimicChatInfo. The click handlers read only that
 * cache. Sides are placed by enemy_battle_history.is_host: when it is true, the enemy history
 * fills the left column and the user history fills the right.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;

public class SceneRoot_Guild_Chat_Board_BattleResult : SceneRoot_Guild_Chat_Board_Base
{
    public UserIcon m_UserIcon;

    public Button btn_showBattleResult;

    public Text txt_result;

    public Sprite sprite_result_Win;
    public Sprite sprite_result_Draw;
    public Sprite sprite_result_Lose;

    public Image img_userResult;
    public Text txt_userLevel;
    public Text txt_userArenaRank;
    public Text txt_userArenaPoint;

    public Image img_enemyUserResult;
    public Text txt_enemyUserName;
    public Text txt_enemyUserLevel;
    public Text txt_enemyUserArenaRank;
    public Text txt_enemyUserArenaPoint;

    public Button btn_ShowEnemyUserProfile;
    public Button btn_UserEnemyIcon;
    public UserIcon m_UserEnemyIcon;

    /// <summary>
    /// Written by UpdateView and read by the profile and history click handlers. Null means no
    /// battle record matched the current board entry.
    /// </summary>
    private GuildMimicBattleChatInfo _mimicChatInfo = null;

    /// <summary>
    /// Copies the guild's mimic battle info array into a list and returns the first entry whose
    /// chat_id equals the board entry id. Returns null when there is no view data, no board entry,
    /// no array, or no match.
    /// </summary>
    GuildMimicBattleChatInfo GetMimicChatInfo()
    {
        GuildMimicBattleChatInfo _mimicChatInfo = null;
        if (listItemViewData != null && listItemViewData.boardDataRef != null)
        {
            var mimicChatInfos = GuildBase.GetSelfGuildMimicBattleInfos();
            if (mimicChatInfos != null)
            {
                _mimicChatInfo = new List<GuildMimicBattleChatInfo>(mimicChatInfos).Find(delegate (GuildMimicBattleChatInfo obj)
                {
                    return obj.chat_id == listItemViewData.boardDataRef.id;
                });
            }
        }
        return _mimicChatInfo;
    }

    public override void OnAwake()
    {
        // The name button and the icon button on each side both call the same profile handler.
        // Only buttons that are assigned get a listener.
        btn_showBattleResult.onClick.AddListener(delegate ()
        {
            OnClickButton_ShowBattleResult();
        });

        if (btn_ShowUserProfile != null)
        {
            btn_ShowUserProfile.onClick.AddListener(() =>
            {
                ShowLeftUserProfile();
            });
        }

        if (btn_UserIcon != null)
        {
            btn_UserIcon.onClick.AddListener(() =>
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

        if (btn_UserEnemyIcon != null)
        {
            btn_UserEnemyIcon.onClick.AddListener(() =>
            {
                ShowRightProfile();
            });
        }
    }

    public void ShowLeftUserProfile()
    {
        // Runs only when both histories exist. It uses the same is_host swap as UpdateView, so the
        // profile opened is that of the player shown in the left column.
        if (_mimicChatInfo != null && _mimicChatInfo.user_battle_history != null && _mimicChatInfo.enemy_battle_history != null)
        {
            UserData myUserData = GuildBase.GetMyUserData();
            bool isUserHost = _mimicChatInfo.enemy_battle_history.is_host;
            var userId = isUserHost ? _mimicChatInfo.enemy_battle_history.user_id : _mimicChatInfo.user_battle_history.user_id;

            ShowGuildMemberProfile(userId);
        }
    }

    public void ShowRightProfile()
    {
        if (_mimicChatInfo != null && _mimicChatInfo.user_battle_history != null && _mimicChatInfo.enemy_battle_history != null)
        {
            UserData myUserData = GuildBase.GetMyUserData();
            bool isUserHost = _mimicChatInfo.enemy_battle_history.is_host;
            // Mirror of the left handler: with is_host true, the right column holds the user
            // history, so that player's id is used.
            var userId = isUserHost ? _mimicChatInfo.user_battle_history.user_id : _mimicChatInfo.enemy_battle_history.user_id;

            ShowGuildMemberProfile(userId);
        }
    }

    public override void UpdateView(ListItemChatBoardViewData pListItemViewData)
    {
        base.UpdateView(pListItemViewData);
        if (listItemViewData != null && listItemViewData.boardDataRef != null)
        {
            // Looked up again on every UpdateView so a reused item refers to its own battle. When
            // nothing matches, the cache becomes null and the click handlers do nothing.
            _mimicChatInfo = GetMimicChatInfo();

            if (_mimicChatInfo != null && _mimicChatInfo.user_battle_history != null && _mimicChatInfo.enemy_battle_history != null)
            {
                #region 対戦戦績 左右ユーザー情報

                UserData myUserData = GuildBase.GetMyUserData();

                // When is_host is true on the enemy history, every left/right pair below swaps:
                // the enemy history goes on the left and the user history on the right.
                bool isUserHost = _mimicChatInfo.enemy_battle_history.is_host;
                BattleHistoryData userBattleResult = isUserHost ? _mimicChatInfo.enemy_battle_history : _mimicChatInfo.user_battle_history;
                BattleHistoryData enemyBattleResult = isUserHost ? _mimicChatInfo.user_battle_history : _mimicChatInfo.enemy_battle_history;

                int userIconId = isUserHost ? _mimicChatInfo.enemy_battle_history.user_icon_id : _mimicChatInfo.user_battle_history.user_icon_id;
                m_UserIcon.Setup(userIconId);

                int userEnemyIconId = isUserHost ? _mimicChatInfo.user_battle_history.user_icon_id : _mimicChatInfo.enemy_battle_history.user_icon_id;
                m_UserEnemyIcon.Setup(userEnemyIconId);

                // The left score comes first. For example, left 3 and right 1 give "3 - 1".
                txt_result.text = string.Empty + userBattleResult.BattleResultScore + " - " + enemyBattleResult.BattleResultScore;

                // Compares the two scores. With 3 against 1 the left side gets the win image and
                // the right the lose image. With 2 against 2 both get the draw image.
                if (userBattleResult.BattleResultScore > enemyBattleResult.BattleResultScore)
                {
                    img_userResult.sprite = sprite_result_Win;
                    img_enemyUserResult.sprite = sprite_result_Lose;
                }
                else if (userBattleResult.BattleResultScore == enemyBattleResult.BattleResultScore)
                {
                    img_userResult.sprite = sprite_result_Draw;
                    img_enemyUserResult.sprite = sprite_result_Draw;
                }
                else
                {
                    img_userResult.sprite = sprite_result_Lose;
                    img_enemyUserResult.sprite = sprite_result_Win;
                }

                // txt_userName comes from the base class and holds the left column's name.
                txt_userName.text = string.Empty + userBattleResult.user_name;
                txt_userLevel.text = string.Empty + userBattleResult.user_level;
                txt_userArenaRank.text = string.Empty + userBattleResult.user_rank;
                txt_userArenaPoint.text = string.Empty + userBattleResult.user_arena_point;

                txt_enemyUserName.text = enemyBattleResult.user_name;
                txt_enemyUserLevel.text = string.Empty + enemyBattleResult.user_level;
                txt_enemyUserArenaRank.text = string.Empty + enemyBattleResult.user_rank;
                txt_enemyUserArenaPoint.text = string.Empty + enemyBattleResult.user_arena_point;

                #endregion
            }
        }
    }

    void OnClickButton_ShowBattleResult()
    {
        // Checks only that the cache is set, so the dialog can open even if one of the histories
        // is missing.
        if (_mimicChatInfo != null)
        {
            ScrambleDialogUtil.ShowDialog_Guild_MimicBattleHistory(_mimicChatInfo);
        }
    }
}
