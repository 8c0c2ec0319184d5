/*
 * Reveals the roll results one draw at a time. Setup stores the end callback and, unless a skip is
 * already pending, starts Flow over GachaRollData.GetDataAll. For each entry Flow updates the
 * counter and the sound player's card ids, fills the card, and waits for the card animation, the
 * limit break step and an OK tap. Between entries it plays the replay transition behind the mask.
 * Skip sets m_isSkip, which most of the waits check so the remaining steps fall through, and Close
 * resets state and runs the callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// 抽選後
    /// </summary>
    public class GachaPerformance_Confirm : MonoBehaviour
    {
        /// <summary>
        /// カードのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject m_prefab;

        /// <summary>
        /// アニメーター
        /// </summary>
        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// SE再生
        /// </summary>
        [SerializeField]
        private GachaSePlayer m_sePlayer;

        /// <summary>
        /// カード
        /// </summary>
        [SerializeField]
        private GachaCard m_card;

        /// <summary>
        /// 限界突破
        /// </summary>
        [SerializeField]
        private GachaLimitBreak m_limitBreak;

        /// <summary>
        /// マスク
        /// </summary>
        [SerializeField]
        private GachaMask m_mask;

        /// <summary>
        /// カウント用のオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject m_countObj;

        /// <summary>
        /// カウントテキスト
        /// </summary>
        [SerializeField]
        private Text m_countText;

        /// <summary>
        /// スクリーンボタン
        /// </summary>
        [SerializeField]
        private Button m_screenBtn;

        /// <summary>
        /// Nextボタン
        /// </summary>
        [SerializeField]
        private Button m_okBtn;

        /// <summary>
        /// ボタンテキスト
        /// </summary>
        [SerializeField]
        private Text m_okBtnText;

        /// <summary>
        /// Nextボタンの文字列
        /// </summary>
        [SerializeField]
        private string m_okBtnNextStr = "タップで次へ";

        /// <summary>
        /// Closeボタンの文字列
        /// </summary>
        [SerializeField]
        private string m_okBtnCloseStr = "タップで閉じる";

        /// <summary>
        /// スキップ用フラグ
        /// </summary>
        private bool m_isSkip;

        /// <summary>
        /// 終了時に呼ぶやつ
        /// </summary>
        private System.Action m_callback;

        /// <summary>
        /// チュートリアルかどうか
        /// </summary>
        private bool m_isTutorial;

        /// <summary>
        /// テキスト
        /// </summary>
        private string countText
        {
            set
            {
                m_countText.text = value;
            }
        }

        /// <summary>
        /// スキップフラグ
        /// </summary>
        public bool isSkip
        {
            set
            {
                m_isSkip = value;
            }
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(System.Action callback, bool isTutorial)
        {
            m_callback = callback;
            m_isTutorial = isTutorial;

            //アクティブ
            gameObject.SetActive(true);

            //初期化
            m_animator.speed = 1f;
            // Clears the sound player's skip flag so card sounds are not muted by an earlier skip
            // state.
            m_sePlayer.isSkip = false;

            //抽選の数だけ確認する
            var datas = GachaRollData.GetDataAll();

            //スキップした場合はすぐ終わる
            if (m_isSkip == true)
            {
                // A skip set before this step started, as SkipPresage does, ends the step without
                // showing any card.
                Close();
                return;
            }

            //上記の条件に引っかからなかったら再生開始
            StartCoroutine(Flow(datas));
        }

        /// <summary>
        /// スキップ依頼
        /// </summary>
        public void Skip()
        {
            // The flag is set first so the waits in Flow that check it end on their next frame;
            // the next trigger advances the animator.
            m_isSkip = true;
            m_animator.SetTrigger("next");
            m_limitBreak.Skip();
            Close();
        }

        /// <summary>
        /// 流れ
        /// </summary>
        private IEnumerator Flow(GachaRollData[] datas)
        {
            //カードの情報を確認する
            int count = 0;

            //カウントオブジェクトの表示ON・OFF
            m_countObj.SetActive(datas.Length != 1);

            // Stops after the last entry or as soon as a skip is set; the counter reads e.g.
            // "2/10" for the second of ten, and is hidden when there is exactly one entry.
            while (count < datas.Length && m_isSkip == false)
            {
                //カウント表示
                countText = (count + 1) + "/" + datas.Length;

                //ID登録
                m_sePlayer.cardIds = datas[count].cardIds;

                //カード情報の更新
                yield return m_card.Setup(datas[count].result, datas[count].is_hide);

                // count is advanced early, so below count - 1 is the current entry and count ==
                // datas.Length marks the last one.
                count++;

                //カードアニメーション開始
                yield return StartCardAnim();

                //カード登場
                yield return OpenCard();

                //限界突破
                yield return LimitBreak(datas[count - 1].result);

                //次へ
                yield return WaitTap(count == datas.Length);

                //次のアニメーターへ設定
                m_animator.SetBool("replay", false);

                // The replay transition plays only when another entry follows and no skip is set;
                // after the last entry replay stays false.
                if (count < datas.Length && m_isSkip == false)
                {
                    //次のカードの数だけ再生する
                    m_animator.SetBool("replay", true);
                    m_animator.SetTrigger("end");
                    m_animator.speed = 1f;
                    yield return CardHide();
                }
            }

            // Reached after the last entry or after a skip.
            Close();
        }

        /// <summary>
        /// カードアニメーション開始
        /// </summary>
        private IEnumerator StartCardAnim()
        {
            // Re-enables sounds for each card, shows the tap button, waits until m_prefab is
            // active, then starts the card's own skip routine without waiting for it.
            if (m_isSkip == true)
            {
                yield break;
            }

            m_sePlayer.isSkip = false;
            m_screenBtn.gameObject.SetActive(true);
            while (m_prefab.GetActive() == false && m_isSkip == false)
            {
                yield return null;
            }

            //カードの演出スキップ
            StartCoroutine(m_card.CardSkip());
        }

        /// <summary>
        /// カード表示
        /// </summary>
        private IEnumerator OpenCard()
        {
            while (true)
            {
                var stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                // Waits on layer 0 for the result idle state, or until a skip.
                if (stateInfo.IsName("gacha_card_result_idle") == true || m_isSkip == true)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// 限界突破
        /// </summary>
        private IEnumerator LimitBreak(GachaCardData[] datas)
        {
            // The tutorial shows no limit break; a skip jumps it to its end through Skip instead
            // of running Setup.
            if (m_isTutorial == true)
            {
                yield break;
            }

            if (m_isSkip == true)
            {
                m_limitBreak.Skip();
                yield break;
            }

            var isEnd = false;
            m_limitBreak.Setup(datas, () =>
            {
                isEnd = true;
            });
            while (isEnd == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 次へ
        /// </summary>
        private IEnumerator WaitTap(bool isEnd)
        {
            if (m_isSkip == true)
            {
                yield break;
            }

            yield return null;
            m_screenBtn.gameObject.SetActive(false);
            var isClose = false;
            // The last entry shows the close text, others the next text.
            m_okBtnText.text = isEnd == true ? m_okBtnCloseStr : m_okBtnNextStr;
            m_okBtn.gameObject.SetActive(true);
            // This wait ends only when the OK button is pressed; m_isSkip is not checked inside
            // the loop.
            SetBtnCallback(m_okBtn, () =>
            {
                isClose = true;
                m_okBtn.gameObject.SetActive(false);
            });
            while (isClose == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// カード片付け
        /// </summary>
        private IEnumerator CardHide()
        {
            // The limit break hide runs alongside while the mask fades in over 0.8 seconds instead
            // of the default time.
            StartCoroutine(m_limitBreak.CardHide());

            //画面を閉じる
            m_mask.FadeIn(null, 0.8f);

            // Waits on layer 0 for the replay state before resetting the limit break and removing
            // the mask.
            while (true)
            {
                var stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                if (stateInfo.IsName("prd_gacha_2nd_replay") == true)
                {
                    break;
                }
                yield return null;
            }

            m_limitBreak.Initialize();

            //画面を開く
            m_mask.gameObject.SetActive(false);
        }

        /// <summary>
        /// 終了
        /// </summary>
        private void Close()
        {
            // Resets the limit break and animator speed, then runs the end callback, which must be
            // non-null.
            m_limitBreak.Initialize();
            m_animator.speed = 1f;
            m_callback();
        }

        /// <summary>
        /// ボタンにコールバック設定
        /// </summary>
        private void SetBtnCallback(Button btn, System.Action callback)
        {
            // Replaces all listeners so a button reused across entries runs only the latest
            // callback; the button must carry a ButtonSetSe, whose sound is resolved when bound.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => callback());

            //SEを鳴らす
            var res = SoundNameList.GetResource(btn.GetComponent<ButtonSetSe>().GetSE());
            btn.onClick.AddListener(() =>
            {
                Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res);
            });
        }
    }
}
