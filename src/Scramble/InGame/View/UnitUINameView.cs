/*
 * Thin label component that sets its text, local position and opacity through serialized UI
 * references.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class UnitUINameView : MonoBehaviour
    {
        [SerializeField]
        private Text m_text;
        [SerializeField]
        private RectTransform m_rectTransform;
        [SerializeField]
        private CanvasGroup m_canvasGroup;

        public void SetName(string name)
        {
            m_text.text = name;
        }

        public void SetPosition(Vector2 position)
        {
            m_rectTransform.localPosition = position;
        }

        /// <summary>
        /// Alpha set on the CanvasGroup also applies to every child graphic of the label.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            m_canvasGroup.alpha = alpha;
        }
    }
}
