/*
 * Plays the sequence before the reveal: the lord drops the book, the player flicks, and a magic
 * circle summons the card. Setup stores the end callback and the lord's Animator, shows the effect
 * object and starts Flow. Flow sets rarity parameters from GachaEffectData, waits for the book
 * animation to reach idle, waits for a flick, triggers the circle, waits for its second state,
 * then calls Close. A screen tap during the circle speeds both animators up. Skip sets the flag
 * that ends the state waits and skips the flick, so the rest of Flow runs through to Close.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;

namespace Scramble.Game.Gacha.Performance
{
    /// <summary>
    /// 振動演出
    /// </summary>
    public class GachaPerformance_Presage : MonoBehaviour
    {
        /// <summary>
        /// カードのオブジェクト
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
        /// フリック
        /// </summary>
        [SerializeField]
        private GachaInput m_input;

        /// <summary>
        /// スキップ用ボタン
        /// </summary>
        [SerializeField]
        private Button m_skipBtn;

        /// <summary>
        /// 画面タップボタン
        /// </summary>
        [SerializeField]
        private Button m_screenBtn;

        /// <summary>
        /// 君主のアニメーター
        /// </summary>
        private Animator m_lordAnimator;

        /// <summary>
        /// スキップ用フラグ
        /// </summary>
        private bool m_isSkip;

        /// <summary>
        /// 呼ぶやつ
        /// </summary>
        private System.Action m_callbacck;

        /// <summary>
        /// スキップ中の再生スピード
        /// </summary>
        [SerializeField]
        private float m_skipSpeed = 5f;

        /// <summary>
        /// スクリーンタップ変更
        /// </summary>
        private System.Action screenBtn
        {
            // Replaces the tap button's listeners but does not show the button; it is shown in
            // StartMagicCircleAnim.
            set
            {
                m_screenBtn.onClick.RemoveAllListeners();
                m_screenBtn.onClick.AddListener(() =>
                {
                    value();
                });

                //SEを鳴らす
                var res = SoundNameList.GetResource(m_screenBtn.GetComponent<ButtonSetSe>().GetSE());
                m_screenBtn.onClick.AddListener(() =>
                {
                    Norberex.BaseSystem.Sound.SoundSystem.instance.Play(res);
                });
            }
        }

        /// <summary>君主アニメーター</summary>
        public Animator lordAnimator { set { m_lordAnimator = value; } }

        /// <summary>スキップをセット</summary>
        public bool isSkip { set { m_isSkip = value; } }

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup(System.Action callback, Animator lordAnim)
        {
            m_callbacck = callback;
            m_lordAnimator = lordAnim;

            m_prefab.gameObject.SetActive(true);

            StartCoroutine(Flow());
        }

        /// <summary>
        /// スキップ
        /// </summary>
        public void Skip()
        {
            // Setting the sound player's flag stops every se and voice sound at once and mutes
            // later ones; the next trigger advances the animator.
            m_isSkip = true;

            m_sePlayer.isSkip = true;
            m_animator.SetTrigger("next");
        }

        /// <summary>
        /// 実行
        /// </summary>
        private IEnumerator Flow()
        {
            //魔導書落下
            StartLordDownAnim();

            //落下が終わるまで待機
            yield return LordDown();

            //フリック落下
            yield return FlickDown();

            //魔法陣とカード召喚演出
            StartMagicCircleAnim();

            //魔法陣演出が終わるまで待機
            yield return MagicCircle();

            //終了
            Close();
        }

        /// <summary>
        /// 開始
        /// </summary>
        private void StartLordDownAnim()
        {
            //演出に必要なデータの取得
            var effectData = GachaEffectData.GetData();

            //魔法陣と飛び出るカードのレア度設定
            m_animator.SetInteger("MagicCircle_Color", effectData.color);

            //飛び出るカードのレア度設定
            m_animator.SetInteger("Aura_01", effectData.star);
            // The star value picks the star sound: 1 blue, 2 red, and 0 plays none.
            m_sePlayer.star = effectData.star;

            //君主を魔導書落下開始
            m_lordAnimator.SetBool("gacha_reset", false);
            m_lordAnimator.SetBool("gacha_play", true);
            m_lordAnimator.SetBool("gacha_touch", true);
        }

        /// <summary>
        /// 魔導書落下
        /// </summary>
        private IEnumerator LordDown()
        {
            while (true)
            {
                //本のアニメーションが終わるまで待機
                var stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                // Polls layer 0 every frame until the state named 04_action_idle is current, or a
                // skip is set.
                if (stateInfo.IsName("04_action_idle") == true || m_isSkip == true)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// フリック落下
        /// </summary>
        private IEnumerator FlickDown()
        {
            // On a skip no flick is requested.
            if (m_isSkip == true)
            {
                yield break;
            }

            //フリック落下
            var isFlickDown = false;
            // The wait ends only when GachaInput calls this callback; m_isSkip is not checked
            // inside the loop.
            m_input.Flick(() =>
            {
                isFlickDown = true;
            });
            while (isFlickDown == false)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 魔法陣召喚演出
        /// </summary>
        private void StartMagicCircleAnim()
        {
            m_lordAnimator.SetBool("gacha_ac_02", true);
            m_animator.SetTrigger("play");

            //タップで早送り
            screenBtn = () =>
            {
                m_animator.speed = m_skipSpeed;
                m_lordAnimator.speed = m_skipSpeed;

                //スキップSE設定
                m_sePlayer.isSkip = true;
            };
            // The skip and tap buttons are shown only from this point in the sequence.
            m_skipBtn.gameObject.SetActive(true);
            m_screenBtn.gameObject.SetActive(true);
        }

        /// <summary>
        /// 魔法陣召喚演出が終わるまで待機
        /// </summary>
        private IEnumerator MagicCircle()
        {
            while (true)
            {
                var stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
                // Polls layer 0 until the state named 2nd_play is current, or a skip is set.
                if (stateInfo.IsName("2nd_play") == true || m_isSkip == true)
                {
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        private void Close()
        {
            // Speeds are reset so a fast-forward does not carry into the next step; the effect
            // object is hidden before the callback runs.
            m_animator.speed = 1f;
            m_lordAnimator.speed = 1f;

            m_prefab.gameObject.SetActive(false);
            m_callbacck();
        }
    }
}
