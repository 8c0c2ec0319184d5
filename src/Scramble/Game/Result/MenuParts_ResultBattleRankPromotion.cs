/*
 * Builds the row of promotion match icons on the result screen and animates the icon of the
 * current match. Setup reads the arena status from the battle start data, creates one icon per
 * promotion match under m_anchor and remembers the icon at the current match index;
 * StartPromotionAnim then plays that icon's animation and calls back.
 */
using System;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Norberex;
using Scramble.Game.Master;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;
using System.Collections;

namespace Scramble.Game.Result
{
    /// <summary>
    /// リザルト画面：昇格戦
    /// </summary>
    public class MenuParts_ResultBattleRankPromotion : MonoBehaviour
    {

        // 表示部分
        [SerializeField]
        private Transform m_anchor;

        // プレファブ
        [SerializeField]
        private GameObject m_iconPrefab;

        //演出が終わった際に実行したいデリゲート
        private Action m_endCallback;

        //アニメさせるアイコン
        private SortieReady.Top.PromotionBattleIcon m_animIcon;

        // ------------------
        // public method
        // ------------------

        /// <summary>
        /// 標示
        /// </summary>
        public void Setup()
        {

            ArenaStatusData arenaStatus = BattleStartData.GetData().arena_info;

            //ノーマル状態なら昇格戦メニュー表示しない
            if (arenaStatus.arena_status_enum == ArenaStatusData.eArenaStatus.Normal)
            {
                // In the normal state no icons are created and m_animIcon stays null.
                return;
            }

            //サーバのオレンジアイコンの数を取得。0の場合のバグフィックス
            int battleNum = ( arenaStatus.arena_status_detail.promotion_game_count == 0 ) ? 7 : arenaStatus.arena_status_detail.promotion_game_count;
            // A server count of 0 is replaced by 7 slots; results are read by slot index, so the
            // array has to hold at least battleNum entries.
            int nowBattle = arenaStatus.arena_status_detail.GetNowBattleCount();
            ArenaStatusDetailData.eResultStatus[] results = arenaStatus.arena_status_detail.GetBattleResult();
            for (int i = 0; i < battleNum; i++)
            {
                GameObject obj = Instantiate(m_iconPrefab);
                SortieReady.Top.PromotionBattleIcon comp = obj.GetComponent<SortieReady.Top.PromotionBattleIcon>();
                // Slot numbers are 1-based; a slot counts as played unless NotYet and as won only
                // for Win.
                comp.Setup(i + 1, results[i] != ArenaStatusDetailData.eResultStatus.NotYet, results[i] == ArenaStatusDetailData.eResultStatus.Win);
                UGUIUtil.BindTransform(m_anchor, obj.transform);
                // GetNowBattleCount is used as a 0-based slot index; if it lies outside the slots,
                // no icon is chosen.
                if ( i == nowBattle ) {
                    m_animIcon = comp;
                }
            }
        }

        //-------------------------------------------------------
        // Publicメソッド
        //-------------------------------------------------------
        public void StartPromotionAnim(int winCode, Action endCallback) {
            m_endCallback = endCallback;
            StartCoroutine(PromotionFlow(winCode));
        }

        //-------------------------------------------------------
        // Privateメソッド
        //-------------------------------------------------------
        private IEnumerator PromotionFlow(int winCode) {
            // winCode 2 skips the animation; StartCoroutine runs up to the first yield, so this
            // callback fires inside StartPromotionAnim.
            if (winCode == 2) {
                m_endCallback();
                yield break;
            }

            yield return new WaitForSeconds(0.5f);
            // Only winCode 1 plays the win animation, other codes play the other one; m_animIcon
            // must have been set by Setup.
            m_animIcon.PlayAnim(winCode == 1);

            yield return new WaitForSeconds(0.5f);
            m_endCallback();
        }
    }
}
