/*
 * Runs the whole gacha presentation from setup to close. Setup hides the header, footer and
 * on-screen controls, clears every skip flag and starts PerformanceFlow. The flow waits for
 * GachaLoad, then runs either the tutorial path or the presage step, then the confirm step, and
 * finally Close. Each step is awaited by polling a local flag that the step's end callback sets.
 * Before each step the skip button is rebound to that step's skip handler, which fades the mask in
 * and only then tells the step to skip. Close waits for the animator to reach its root state
 * before calling the end callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scramble.Game.Master;
using Scramble.Game.Sound;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// ガチャの演出
    /// </summary>
    public class GachaPerformance : MonoBehaviour
    {
        /// <summary>
        /// 振動演出
        /// </summary>
        [SerializeField]
        private GachaPerformance_Presage m_presage;

        /// <summary>
        /// リザルト
        /// </summary>
        [SerializeField]
        private GachaPerformance_Confirm m_confirm;

        /// <summary>
        /// ロード
        /// </summary>
        [SerializeField]
        private GachaLoad m_load;

        /// <summary>
        /// 効果音再生
        /// </summary>
        [SerializeField]
        private GachaSePlayer m_sePlayer;

        /// <summary>
        /// マスク
        /// </summary>
        [SerializeField]
        private GachaMask m_mask;

        /// <summary>
        /// 限界突破
        /// </summary>
        [SerializeField]
        private GachaLimitBreak m_limitBreak;

        /// <summary>
        /// アニメーター
        /// </summary>
        [SerializeField]
        private Animator m_animator;

        /// <summary>
        /// 枚数用オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject m_countObj;

        /// <summary>
        /// チュートリアルで使うオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject m_tutorialObj;

        /// <summary>
        /// 次へオブジェクト
        /// </summary>
        [SerializeField]
        private Button m_okBtn;

        /// <summary>
        /// タップ用ボタン
        /// </summary>
        [SerializeField]
        private Button m_screenBtn;

        /// <summary>
        /// スキップボタン
        /// </summary>
        [SerializeField]
        private Button m_skipBtn;

        /// <summary>
        /// 終了時のコールバック
        /// </summary>
        private System.Action m_onEndCB;

        /// <summary>
        /// チュートリアルかどうか
        /// </summary>
        private bool m_isTutorial;

        /// <summary>
        /// スキップ中かどうか
        /// </summary>
        private bool m_isSkip;

        /// <summary>
        /// スクリーンタップ変更
        /// </summary>
        private System.Action screenBtn
        {
            // Shows the tap button and replaces its listeners, so a tap runs value, hides the
            // button, then plays the general strong sound effect.
            set
            {
                m_screenBtn.gameObject.SetActive(true);
                m_screenBtn.onClick.RemoveAllListeners();
                m_screenBtn.onClick.AddListener(() =>
                {
                    value();
                    m_screenBtn.gameObject.SetActive(false);
                });

                var res = SoundNameList.GetResource(SoundNameList.SE.GENERAL_STRONG);
                m_screenBtn.onClick.AddListener(() =>
                {
                    Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res);
                });
            }
        }

        /// <summary>
        /// Enables the Button component, not its GameObject, and replaces its listeners, so a press
        /// runs value and then disables the component until the setter is used again; the sound
        /// comes from the ButtonSetSe on the same object and is resolved when bound.
        /// </summary>
        private System.Action skipBtn
        {
            set
            {
                m_skipBtn.enabled = true;
                m_skipBtn.onClick.RemoveAllListeners();
                m_skipBtn.onClick.AddListener(() =>
                {
                    value();
                    m_skipBtn.enabled = false;
                });

                //SEを鳴らす
                var res = SoundNameList.GetResource(m_skipBtn.GetComponent<ButtonSetSe>().GetSE());
                m_skipBtn.onClick.AddListener(() =>
                 {
                     Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res);
                 });
            }
        }

        /// <summary>スキップかどうか</summary>
        public bool isSkip { get { return m_isSkip; } }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(System.Action onEndCB, bool isTutorial = false)
        {
            // Kept for Close, which calls it without a null check, so a non-null callback is
            // required.
            m_onEndCB = onEndCB;
            m_isTutorial = isTutorial;

            Menu_Header.Instance.SetActive(false);
            Menu_Footer.Instance.SetActive(false);

            //表示系を全OFFに
            m_countObj.SetActive(false);
            m_okBtn.gameObject.SetActive(false);
            m_skipBtn.gameObject.SetActive(false);
            m_screenBtn.gameObject.SetActive(false);

            //LBは初期化しておく
            m_limitBreak.Initialize();

            // All four flags are cleared together because the confirm step's Setup closes at once
            // if its flag is still set from an earlier skip.
            m_isSkip = false;
            m_presage.isSkip = false;
            m_confirm.isSkip = false;
            m_sePlayer.isSkip = false;

            m_animator.speed = 1f;

            // Setup returns right away; the presentation runs as a coroutine on this object.
            StartCoroutine(PerformanceFlow());
        }

        /// <summary>
        /// 演出の流れ
        /// </summary>
        private IEnumerator PerformanceFlow()
        {
            var isEndAction = false;
            // Loading must finish before the triggers below, since the presage step reads the lord
            // model built by it.
            yield return m_load.Load(m_isTutorial);
            m_animator.SetTrigger("enter");
            m_animator.SetBool("tutorial", m_isTutorial);

            if (m_isTutorial == true)
            {
                //チュートリアル演出
                while (m_confirm.gameObject.GetActive() == false)
                {
                    yield return null;
                }

                m_animator.SetTrigger("play");
            }
            else
            {
                //ガチャ演出
                isEndAction = false;
                // From here a skip press skips the presage step.
                skipBtn = () =>
                {
                    SkipPresage();
                };
                m_presage.Setup(() =>
                {
                    isEndAction = true;
                },
                m_load.lord.GetComponent<Animator>());
                while (isEndAction == false)
                {
                    yield return null;
                }
            }

            //結果発表演出
            isEndAction = false;
            // Rebinding replaces the presage handler, so from here a skip press skips the confirm
            // step instead.
            skipBtn = () =>
            {
                SkipConfirm();
            };
            m_confirm.Setup(() =>
            {
                isEndAction = true;
            }, m_isTutorial);
            while (isEndAction == false)
            {
                yield return null;
            }

            // Close runs as its own coroutine; PerformanceFlow ends here.
            StartCoroutine(Close());
        }

        /// <summary>
        /// 振動演出スキップ
        /// </summary>
        private void SkipPresage()
        {
            // The flag is set at once, but the presage skip and the confirm flag are applied only
            // after the mask fully covers the screen; the confirm step's Setup then closes without
            // showing any card.
            m_isSkip = true;
            m_mask.FadeIn(() =>
            {
                m_presage.Skip();
                m_confirm.isSkip = true;
            });
        }

        /// <summary>
        /// 結果発表スキップ
        /// </summary>
        private void SkipConfirm()
        {
            m_isSkip = true;
            m_mask.FadeIn(() =>
            {
                m_confirm.Skip();
            });
        }

        /// <summary>
        /// 終了
        /// </summary>
        private IEnumerator Close()
        {
            // The mask may still be up from a skip; FadeIn is called only when it is hidden,
            // because FadeIn restarts from alpha 0.
            if (m_mask.gameObject.GetActive() == false)
            {
                m_mask.FadeIn();
            }
            // Clears the replay flag the confirm loop may have set before firing end.
            m_animator.SetBool("replay", false);
            m_animator.SetTrigger("end");

            m_countObj.SetActive(false);
            m_okBtn.gameObject.SetActive(false);
            m_skipBtn.gameObject.SetActive(false);
            m_screenBtn.gameObject.SetActive(false);

            m_limitBreak.Initialize();

            // Polls layer 0 every frame, with no timeout, until the state named 01_root is
            // current.
            while (true)
            {
                var state = m_animator.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("01_root"))
                {
                    break;
                }
                yield return null;
            }

            // The end callback runs before the header and footer come back; after the tutorial
            // both stay hidden.
            m_onEndCB();

            Menu_Header.Instance.SetActive(m_isTutorial == false);
            Menu_Footer.Instance.SetActive(m_isTutorial == false);
        }
    }
}
