/*
 * Cycles a sort mode with each button click and shows its label. Awake hooks the button and
 * creates onClick, so listeners must subscribe after Awake. Each click advances the mode, updates
 * the text and raises onClick with the new mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Servant.UI
{
    public class SortButton : MonoBehaviour
    {
        public class ButtonClickEvent : UnityEngine.Events.UnityEvent<eSortType> { }
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private Text m_text;

        public enum eSortType
        {
            Rarity,
            ManaCost,
            Enhanceable,
            Level,
            /// <summary>
            /// Count is only an end marker for wrapping and is never a selectable mode.
            /// </summary>
            Count,
        }
        public eSortType sortType { get; private set; }

        public ButtonClickEvent onClick { get; private set; }

        private GameObject m_cachedGameObject = null;
        private Transform m_cachedTransform = null;
        /// <summary>キャッシュ用と初期化のためのオブジェクト</summary>
        public GameObject cachedGameObject
        {
            get { if (m_cachedGameObject == null) m_cachedGameObject = gameObject; return m_cachedGameObject; }
        }

        /// <summary>キャッシュ用と初期化のためのトランスフォーム</summary>
        public Transform cachedTransform
        {
            get { if (m_cachedTransform == null) m_cachedTransform = transform; return m_cachedTransform; }
        }

        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;
            m_button.onClick.AddListener(OnClick);
            onClick = new ButtonClickEvent();
        }

        private void Start()
        {
        }

        private void OnClick()
        {
            // Moves to the next member in declaration order and wraps at Count: Rarity, ManaCost,
            // Enhanceable, Level, then Rarity again.
            sortType = (eSortType)((int)sortType + 1);
            if (sortType == eSortType.Count)
            {
                sortType = eSortType.Rarity;
            }
            SetText();

            onClick.Invoke(sortType);
        }

        private void SetText()
        {
            // Count has no case, but OnClick never leaves sortType at Count.
            switch(sortType)
            {
                case eSortType.Level:
                    m_text.text = "レベル";
                    break;
                case eSortType.Rarity:
                    m_text.text = "レアリティ";
                    break;
                case eSortType.ManaCost:
                    m_text.text = "マナコスト";
                    break;
                case eSortType.Enhanceable:
                    m_text.text = "強化可能";
                    break;
            }
        }

        public void Init()
        {
            // Sets the mode without updating the label or raising onClick.
            sortType = eSortType.Rarity;
        }
    }
}
