/*
 * Top section of the coliseum sortie-ready screen. It reads the battle id and optional result
 * values from the scene arguments and passes the master and user coliseum data to the
 * victory/defeat, progress, reward and special rule parts. It also sets the title from the ticket
 * item id. When a result code is present, ResultFlow first waits for the crush fort bonus display
 * to close if the campaign granted rewards. It then gives the animator three callbacks that
 * forward to the victory/defeat and reward parts, which rely on their Setup having run here.
 */
using Scramble.Game.Master;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
    /// <summary>
    /// コロシアムのタイトル部分
    /// </summary>
    public class ColiseumBattleSortieReadyTop : AbstractSortieReadyTop
    {
        [SerializeField] private Text m_titleText;                                   // 「チャレンジ」などのキー種毎のタイトル
        [SerializeField] private ColiseumBattleSortieReadyVictoryOrDefeat m_victoryOrDefault;    // 勝/敗のUI
        [SerializeField] private ColiseumBattleSortieReadyProgress m_progress;       // 進行度
        [SerializeField] private ColiseumBattleSortieReadyReward m_reward;           // 報酬の部分
        [SerializeField] private ColiseumBattleSoriteReadyAnimator m_animator;           // 演出
        [SerializeField] private SpecialRuleSortieReadyTopParts m_specialRule;       // 特別ルール
        [SerializeField] private Menu_CrushFortBonus m_crushFortBonus;               // 城制圧ボーナス
        [SerializeField] private Button m_detailBtn;                                 // 詳細ボタン

        /// <summary>
        /// Ticket item ids compared with the battle's ticket_id to choose the title.
        /// </summary>
        [SerializeField] private int m_challengeKeyId = 4000;
        [SerializeField] private int m_casualKeyId = 4001;

        public override void Setup(Dictionary<string, object> sceneArg)
        {
            base.Setup(sceneArg);

            // mode is required. winCode and the two crush counts are optional and default to None
            // and 0.
            int mode = (int)sceneArg["mode"];
            EventBattleData masterdata = EventBattleData.GetWithId( mode );
            UserColiseumData userColiseumData = UserColiseumData.GetWithBattleId(mode);
            eWinCode winCode = sceneArg.ContainsKey("winCode") ? (eWinCode)sceneArg["winCode"] : eWinCode.None;
            int crushCampCount = sceneArg.ContainsKey("crushCampCount") ? (int)sceneArg["crushCampCount"] : 0;
			int crushFortCount = sceneArg.ContainsKey("crushFortCount") ? (int)sceneArg["crushFortCount"] : 0;

			// 名前設定
			SetTitle(masterdata.ticket_id);

			// 勝/敗UI設定
			m_victoryOrDefault.Setup( userColiseumData, winCode );

			// 進行度設定
			m_progress.Setup(masterdata, userColiseumData);

			// 報酬UI設定
			m_reward.Setup(masterdata, userColiseumData, winCode);

			// 特別ルール設定
			m_specialRule.Setup(masterdata.static_deck_group_id, masterdata.deck_rule_type);

			// Without a battle result the screen stays static, with no bonus check and no animator
			// setup.
			if (winCode == eWinCode.None) return;

			// 演出を呼ぶ
			StartCoroutine(ResultFlow(winCode, crushCampCount, crushFortCount));
        }

        private IEnumerator ResultFlow(eWinCode winCode, int crushCampCount, int crushFortCount)
        {
            // 城制圧キャンペーンの報酬をチェック
			var data = ResultCrushFortBonusData.GetData();
			if (data != null && data.is_crush_fort_campaign)
			{
				var rewards = data.rewards;
				if (rewards != null && rewards.Length > 0)
				{
	                // 城制圧キャンペーンでの報酬がある場合、リザルト画面を表示
					var isEndAction = false;
					// The callback sets the flag that the loop below polls every frame, so the
					// animator is not set up until the bonus display reports it has finished.
					m_crushFortBonus.Setup(crushCampCount, crushFortCount, () =>
					{
						isEndAction = true;
					});

					while (!isEndAction)
					{
						yield return null;
					}
				}
			}

			m_animator.Setup(winCode
				,OnWinCountUp
				,OnRewardCountUp
                ,OnChangeReward
				);
        }

        private void SetTitle(int keyId)
        {
            string key = string.Empty;

            // Any other ticket id leaves the title empty.
            if (keyId == m_challengeKeyId)
            {
                key = "チャレンジ";
            }
            else if (keyId == m_casualKeyId)
            {
                key = "カジュアル";
            }

            m_titleText.text = key;
        }

        /// <summary>
        /// None means the scene came without a battle result. With Win, the victory and reward
        /// parts show one win less until the animation counts up.
        /// </summary>
        public enum eWinCode
        {
            None = 0,
            Win = 1,
            Draw = 2,
            Lose = 3,
        }

        /// <summary>
        /// 現在の勝利数をセットでしちゃうメソッド
        /// </summary>
        private void OnWinCountUp()
        {
			// Reveals the real win count that SetVictory held back by one after a fresh win.
			m_victoryOrDefault.ForceSetWinCount();
        }


        /// <summary>
        /// 報酬の描画系が流れてくる
        /// </summary>
        private void OnRewardCountUp()
        {
            m_reward.OnRewardCountUp();
        }

        /// <summary>
        /// 負け演出用UIからの通知
        /// </summary>
        private void OnChangeReward()
        {
            m_reward.OnChangeReward();
        }
    }
}
