/*
 * Shows a two-player battle result from either a mimic battle chat record or a guild board replay
 * record. Both InitDataAndView overloads store the record and stop unless it and both battle
 * histories are non-null. Player1 is the host side: when the enemy history's is_host is true, the
 * enemy fills the left panel. Then they write the score, enable one of the win, draw or lose
 * images from player1's side, and fill both player panels. Last, they show the battle start time
 * as text relative to now.
 */
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Game.Common.Card;
using UnityEngine.UI;

public class UIComponent_BattleReplay : MonoBehaviour
{
    public Text txt_result;
    public Image img_result_Win;
    public Image img_result_Draw;
    public Image img_result_Lose;
    public Text txt_battleTime;

    public UIComponent_BattleReplay_PlayerInfoUI infoUI_player1;
    public UIComponent_BattleReplay_PlayerInfoUI infoUI_player2;
    public CardView deckCardPrefabRef;

    /// <summary>
    /// Set by the first overload even when the record is null or incomplete. In that case the view
    /// is left unchanged.
    /// </summary>
    public GuildMimicBattleChatInfo viewData_mimic { get; set; }

    public GuildBoardReplayData viewData_replay { get; set; }

    public void InitDataAndView(GuildMimicBattleChatInfo pViewData)
    {
        viewData_mimic = pViewData;
        if (viewData_mimic != null && viewData_mimic.user_battle_history != null && viewData_mimic.enemy_battle_history != null)
        {
            UserData ud = GuildBase.GetMyUserData();

            bool enemyIsHost = viewData_mimic.enemy_battle_history.is_host;
            // "user" here means the player1 panel, the host side, which is not necessarily the
            // local player.
            BattleHistoryData user = enemyIsHost ? viewData_mimic.enemy_battle_history : viewData_mimic.user_battle_history;
            BattleHistoryData other = enemyIsHost ? viewData_mimic.user_battle_history : viewData_mimic.enemy_battle_history;

            GuildBase myGuildInfo = GuildBase.GetMyGuildInfo();
            // Both sides show the player's own guild emblem and name in this overload.
            int guild_emblem_id1 = myGuildInfo.emblem_id;
            int guild_emblem_id2 = myGuildInfo.emblem_id;

            string guild_name1 = myGuildInfo.name;
            string guild_name2 = myGuildInfo.name;

            int userDisplayLv1 = user.user_level;
            int userDisplayLv2 = other.user_level;
            // Example: scores 3 and 1 give "3 - 1", with player1's score first.
            txt_result.text = string.Empty + user.BattleResultScore + " - " + other.BattleResultScore;
            Sprite winResSprite = null;
            Sprite loseResSprite = null;
            // All three images are turned off first, so exactly one stays on after the comparison.
            img_result_Win.enabled = false;
            img_result_Draw.enabled = false;
            img_result_Lose.enabled = false;
            // Example: 1 against 3 turns on the lose image, gives player1 the lose sprite and
            // gives player2 the win sprite.
            if (user.BattleResultScore > other.BattleResultScore)
            {
                img_result_Win.enabled = true;
                winResSprite = img_result_Win.sprite;
                loseResSprite = img_result_Lose.sprite;
            }
            else if (user.BattleResultScore == other.BattleResultScore)
            {
                img_result_Draw.enabled = true;
                winResSprite = img_result_Draw.sprite;
                // On a draw, both panels receive the draw sprite.
                loseResSprite = img_result_Draw.sprite;
            }
            else
            {
                img_result_Lose.enabled = true;
                winResSprite = img_result_Lose.sprite;
                loseResSprite = img_result_Win.sprite;
            }
            // Each panel gets its own history, the shared deck card prefab, its level, its guild
            // emblem and name, and its result sprite.
            infoUI_player1.InitDataAndView(user, deckCardPrefabRef, userDisplayLv1, guild_emblem_id1, guild_name1, winResSprite);
            infoUI_player2.InitDataAndView(other, deckCardPrefabRef, userDisplayLv2, guild_emblem_id2, guild_name2, loseResSprite);
            txt_battleTime.text = ServerSyncTimeUtil.GetBeforeNowTimeString(viewData_mimic.battle_start_at);
        }
    }

    public void InitDataAndView(GuildBoardReplayData pViewData)
    {
        viewData_replay = pViewData;
        if (viewData_replay != null && viewData_replay.user_battle_history != null && viewData_replay.enemy_battle_history != null)
        {
            UserData ud = GuildBase.GetMyUserData();

            bool enemyIsHost = viewData_replay.enemy_battle_history.is_host;
            BattleHistoryData user = enemyIsHost ? viewData_replay.enemy_battle_history : viewData_replay.user_battle_history;
            BattleHistoryData other = enemyIsHost ? viewData_replay.user_battle_history : viewData_replay.enemy_battle_history;

            // The guild ids and names swap on the same condition as the histories, so each panel
            // shows its own side's guild.
            int guild_emblem_id1 = enemyIsHost ? viewData_replay.enemy_guild_emblem_id : viewData_replay.user_guild_emblem_id;
            int guild_emblem_id2 = enemyIsHost ? viewData_replay.user_guild_emblem_id : viewData_replay.enemy_guild_emblem_id;
            
            string guild_name1 = enemyIsHost ? viewData_replay.enemy_guild_name : viewData_replay.user_guild_name;
            string guild_name2 = enemyIsHost ? viewData_replay.user_guild_name : viewData_replay.enemy_guild_name;

            int userDisplayLv1 = user.user_level;
            int userDisplayLv2 = other.user_level;
            // From here the steps match the mimic overload: score text, one result image, and the
            // win/draw/lose sprites handed to the panels.
            txt_result.text = string.Empty + user.BattleResultScore + " - " + other.BattleResultScore;
            Sprite winResSprite = null;
            Sprite loseResSprite = null;
            img_result_Win.enabled = false;
            img_result_Draw.enabled = false;
            img_result_Lose.enabled = false;
            if (user.BattleResultScore > other.BattleResultScore)
            {
                img_result_Win.enabled = true;
                winResSprite = img_result_Win.sprite;
                loseResSprite = img_result_Lose.sprite;
            }
            else if (user.BattleResultScore == other.BattleResultScore)
            {
                img_result_Draw.enabled = true;
                winResSprite = img_result_Draw.sprite;
                loseResSprite = img_result_Draw.sprite;
            }
            else
            {
                img_result_Lose.enabled = true;
                winResSprite = img_result_Lose.sprite;
                loseResSprite = img_result_Win.sprite;
            }
            infoUI_player1.InitDataAndView(user, deckCardPrefabRef, userDisplayLv1, guild_emblem_id1, guild_name1, winResSprite);
            infoUI_player2.InitDataAndView(other, deckCardPrefabRef, userDisplayLv2, guild_emblem_id2, guild_name2, loseResSprite);
            // The relative time text comes from the replay record's battle_start_at.
            txt_battleTime.text = ServerSyncTimeUtil.GetBeforeNowTimeString(viewData_replay.battle_start_at);
        }
    }
}
