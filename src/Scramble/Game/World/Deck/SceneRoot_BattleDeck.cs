/*
 * Battle deck selection scene. It reads the battle mode and entry type from the scene arguments
 * and builds the quest detail rows from the battle master and user data. The base scene then
 * handles deck selection. Deciding moves to the matching scene with the chosen deck. Going back
 * leads to the guild scene for guild event entries, or to the battle top otherwise. The quest type
 * switches to the promotion plate while the arena is in promotion.
 */
using System.Collections;
using System.Collections.Generic;

using Norberex.BaseSystem.Scene;

using Scramble.Lib.Api;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Master;
using Scramble.Game.SelectDeck;

namespace Scramble.Game.World.Deck
{
    /// <summary>
    /// バトルデッキ選択画面
    /// </summary>
    public class SceneRoot_BattleDeck : AbstractSceneRootDeck
    {
        /// <summary>
        /// クエストの種類
        /// </summary>
        public override eDeckType questType {
            // Re-reads the arena status on every access. A missing status counts as a multi quest,
            // as does any status other than Promotion.
            get {
                ArenaStatusData status = ArenaStatusData.GetData();
                return status == null ? eDeckType.MultiQuest : status.arena_status_enum == ArenaStatusData.eArenaStatus.Promotion ? eDeckType.PromotionBattle : eDeckType.MultiQuest;
            }
        }

        private int m_battleMode;

        private MatchingManager.BattleType battleEntryType;

        /// <summary>
        /// SetArgから処理を移動
        /// </summary>
        /// <param name="arg"></param>
        protected override void OnSetArg(Dictionary<string, object> arg)
        {
            base.OnSetArg(arg);
            object modeObj = null;
            // Without a "mode" entry, m_battleMode keeps its default of 0.
            if (arg.TryGetValue("mode", out modeObj))
            {
                // The unboxing cast requires the stored value to be an int.
                m_battleMode = (int)modeObj;
            }
            object oType;
            // A missing entry type defaults to normal, so the back button leads to the battle top.
            if (arg.TryGetValue("battleEntryType", out oType))
            {
                battleEntryType = (MatchingManager.BattleType)oType;
            }
            else
            {
                battleEntryType = MatchingManager.BattleType.normal;
            }
        }

        protected override void OnInit()
        {
            // The footer is shown for both entry types.
            Menu_Header.Instance.SetActive(true);
            if (this.battleEntryType == MatchingManager.BattleType.guildEvent)
            {
                Menu_Footer.Instance.SetActive(true);
            }
            else
            {
                Menu_Footer.Instance.SetActive(true);
            }

            BattleMasterData mode = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleMasterData).Search(m_battleMode.ToString()) as BattleMasterData;
            UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            // Five rows: two name-only rows for the mode, then arena rank and the two win streaks
            // with 勝 appended, so 3 becomes "3勝".
            QuestDetailDataText.Value[] modeDataText = new QuestDetailDataText.Value[]
            {
                new QuestDetailDataText.Value(mode.GetModeName()),
                new QuestDetailDataText.Value(mode.name),
                new QuestDetailDataText.Value("アリーナ", userData.arena_rank_data.name),
                new QuestDetailDataText.Value("最大連勝数", userData.max_win_streak + "勝"),
                new QuestDetailDataText.Value("現在連勝数", userData.current_win_streak + "勝"),
            };
            // Assigned before base.OnInit is called.
            this.m_questData = new QuestData(modeDataText);
            base.OnInit();
        }

        /// <summary>
        /// 次の遷移先に行く(各遷移元サブクラスで必ず個別実装してください)
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator GoToNext()
        {
            // 引数に値を追加
            m_arg["deck"] = m_selectDeck.deckId;
            // The deck and the matching type name overwrite any earlier values under those keys,
            // and the whole dictionary goes to the matching scene.
            m_arg["matchingTypeName"] = "Battle";
            SceneChanger.Instance.Change("Battle/Matching", m_arg);
            yield break;
        }

        /// <summary>
        /// 戻るボタンを押した時の処理
        /// </summary>
        protected override void GoToBack()
        {
            if (this.battleEntryType == MatchingManager.BattleType.guildEvent)
            {
                Dictionary<string, object> sceneArg = new Dictionary<string, object>();
                // A guild event entry returns to the guild scene with its event tab active.
                sceneArg.Add(SceneRoot_Guild.SceneArgKey_ActiveTabIndex, (int)SceneRoot_Guild.TabState.Event);
                SceneChanger.Instance.Change("Guild", sceneArg);
            }
            else
            {
                // No arguments are passed to the battle top.
                SceneChanger.Instance.Change("Battle/Top");
            }
        }
    }
}
