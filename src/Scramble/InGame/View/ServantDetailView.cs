/*
 * Detail panel for a unit card that shows its level, thumbnail, name, and up to three parameter
 * rows looked up in UnitCardParameterData by card ID and in-game index 1 to 3. Show fills the
 * panel and restarts the tween unless it is already shown; force overrides that check. Hide
 * reverses the tween. m_show keeps both calls from acting twice in a row.
 */
using Scramble.Lib.CRIWrapper;
using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.Model;
using Scramble.Game.Sound;
using DG.Tweening;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
    /// <summary>
    /// 使い魔詳細
    /// </summary>
    public class ServantDetailView : MonoBehaviour
    {
        [SerializeField] private YTweenPosition m_tween = null;

        [SerializeField] private ScrambleImage m_thumbnail = null;

        [SerializeField] private Text m_level = null;
        [SerializeField] private Text m_status1 = null;
        [SerializeField] private Text m_status1Val = null;
        [SerializeField] private Text m_status2 = null;
        [SerializeField] private Text m_status2Val = null;
        [SerializeField] private Text m_status3 = null;
        [SerializeField] private Text m_status3Val = null;
        [SerializeField] private Text m_name = null;

        /// <summary>
        /// True between Show and Hide.
        /// </summary>
        private bool m_show = false;


        /// <summary>
        /// カードデータから表示を設定
        /// </summary>
        void SetCard(Card card)
        {
            int lv = card.level;
            m_level.text = lv.ToString();

            m_thumbnail.sprite = card.thumbnail;

            m_name.text = card.master.GetCardName();

            // 先頭が「HP」。心臓を増やしたため2番以降。
            UnitCardParameterData param = UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(card.master.GetID(), 1);
            // A missing row blanks both its title and its value, so stale text from an earlier
            // card does not remain.
            if (param != null)
            {
                m_status1.text = param.title;
                // For "level" and "interpolation", the value is computed from the card level. Any
                // other parameter string is shown as written. The notation is appended in both
                // cases, so a parameter of "120" with a notation of "%" shows "120%".
                if (IsLevelParam(param.parameter) == true)
                {
                    m_status1Val.text = param.GetParameter(lv);
                }
                else
                {
                    m_status1Val.text = param.parameter;
                }
                m_status1Val.text += param.notation;
            }
            else
            {
                m_status1.text = string.Empty;
                m_status1Val.text = string.Empty;
            }

            param = UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(card.master.GetID(), 2);
            if (param != null)
            {
                m_status2.text = param.title;
                if (IsLevelParam(param.parameter) == true)
                {
                    m_status2Val.text = param.GetParameter(lv);
                }
                else
                {
                    m_status2Val.text = param.parameter;
                }
                m_status2Val.text += param.notation;
            }
            else
            {
                m_status2.text = string.Empty;
                m_status2Val.text = string.Empty;
            }

            param = UnitCardParameterData.GetMasterFromDetailIDAndInGameIndex(card.master.GetID(), 3);
            if (param != null)
            {
                m_status3.text = param.title;
                if (IsLevelParam(param.parameter) == true)
                {
                    m_status3Val.text = param.GetParameter(lv);
                }
                else
                {
                    m_status3Val.text = param.parameter;
                }
                m_status3Val.text += param.notation;
            }
            else
            {
                m_status3.text = string.Empty;
                m_status3Val.text = string.Empty;
            }
        }

        bool IsLevelParam(string str)
        {
            // Exact, case-sensitive match against the two markers.
            if (str == "level" || str == "interpolation")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 表示
        /// </summary>
        /// <param name="card">カードデータ</param>
        /// <param name="force">強制リセット</param>
        public void Show(Card card, bool force = false)
        {
            // A second Show while the panel is shown does nothing unless force is set. With force,
            // the panel is refilled and the tween restarts from the beginning.
            if (m_show && !force) return;
            m_show = true;
            SetCard(card);
            m_tween.ResetTween();
        }

        public void Hide()
        {
            // Hiding an already hidden panel does nothing, so the reverse tween does not replay.
            if (!m_show) return;
            m_show = false;
            m_tween.ReverseTween();
        }
    }
}
