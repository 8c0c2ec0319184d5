/*
 * Promotion battle plate that ignores the quest text rows and reads the current arena status
 * instead. It writes the game count and the required wins into a formatted message. It then
 * instantiates one result icon per game and binds each under the anchor.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Game.SortieReady.Top;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Util;

namespace Scramble.Game.SelectDeck
{
    public class PromotionBattlePlate : AbstractQuestPlate
    {
        [SerializeField]
        private Transform m_anchor;

        [SerializeField]
        private GameObject m_iconPrefab;

        [SerializeField]
        private Text m_normaText;

        [SerializeField]
        private string m_normaStr = "{0}戦中{1}戦勝利で成功";

        /// <summary>
        /// The given values are ignored; the plate's content comes only from the arena status.
        /// </summary>
        public override void Setup(QuestDetailDataText.Value[] values) {
            Setup();
        }

        /// <summary>
        /// 昇格情報を取得します
        /// </summary>
        public void Setup() {
            ArenaStatusData status = ArenaStatusData.GetData();

            // A zero count falls back to 7 games and 5 required wins, so the default format gives
            // "7戦中5戦勝利で成功".
            int gameCount = (status.arena_status_detail.promotion_game_count == 0 ? 7 : status.arena_status_detail.promotion_game_count);
            int winCount = (status.arena_status_detail.promotion_game_requiered_win_count == 0 ? 5 : status.arena_status_detail.promotion_game_requiered_win_count);
            var result = status.arena_status_detail.GetBattleResult();

            // 文言
            m_normaText.text = string.Format(m_normaStr, gameCount, winCount);

            // 勝敗情報
            for (int i = 0; i < gameCount; i++) {
                GameObject go = Instantiate(m_iconPrefab);
                var icon = go.GetComponent<PromotionBattleIcon>();
                // Icons are numbered from 1. A game counts as played unless its result is NotYet,
                // and as won only when its result is Win.
                icon.Setup(i + 1, result[i] != Master.ArenaStatusDetailData.eResultStatus.NotYet, result[i] == Master.ArenaStatusDetailData.eResultStatus.Win);
                UGUIUtil.BindTransform(this.m_anchor, go.transform);
            }
        }
    }
}
