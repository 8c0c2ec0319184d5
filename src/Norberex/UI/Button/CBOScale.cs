/*
 * Button option that tweens its GameObject down to m_pointerOnScale over 0.3 seconds with iTween
 * when pressed, and back to m_defaultOnScale when released. OnEnable snaps the object straight to
 * the default scale. OnScaleEnable switches the tweening off or on for later presses and releases
 * only.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Norberex.UI.Button
{
    /// <summary>
    /// マウスオーバー等の挙動で拡大/縮小するボタンオプションスクリプト.
    /// </summary>
    public class CBOScale : AbstractCustomButtonOption
    {
        /// <summary>
        /// With the defaults, a press tweens uniformly to 0.9 and a release tweens back to 1.
        /// </summary>
        [SerializeField]
        private float m_pointerOnScale = 0.9f;
        [SerializeField]
        private float m_defaultOnScale = 1f;

        private bool m_issetScale;
        private Vector3 m_lastScale;

        /// <summary>
        /// Captures localScale on its first read and returns that same value afterwards, even if
        /// the scale changes later.
        /// </summary>
        private Vector3 lastScale
        {
            get
            {
                if(false == m_issetScale)
                {
                    m_issetScale = true;
                    m_lastScale = transform.localScale;
                }
                return m_lastScale;
            }
        }

        private bool m_OnScaleEnable = true;
        public bool OnScaleEnable { set { m_OnScaleEnable = value; } }

        private void OnEnable()
        {
            // Resets any scale left by an interrupted press, for example after the object was
            // disabled mid-tween.
            transform.localScale = new Vector3(m_defaultOnScale, m_defaultOnScale, m_defaultOnScale);
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (m_OnScaleEnable)
            {
                Vector3 scale = new Vector3(m_pointerOnScale, m_pointerOnScale, m_pointerOnScale);
                iTween.ScaleTo(this.gameObject, scale, 0.3f);
            }
        }
        public override void OnPointerUp(PointerEventData eventData)
        {
            if (m_OnScaleEnable)
            {
                Vector3 scale = new Vector3(m_defaultOnScale, m_defaultOnScale, m_defaultOnScale);
                iTween.ScaleTo(this.gameObject, scale, 0.3f);
            }
        }
        /// <summary>
        /// Leaving the button while pressed does not restore the scale; only OnPointerUp tweens it
        /// back.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
        }
    }

}
