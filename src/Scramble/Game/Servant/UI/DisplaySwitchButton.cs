/*
 * A button that cycles a group of card views through four status displays and an off state. Each
 * press advances the index and wraps past the last one back to off. It then relabels the button
 * and pushes the index and a tint to every card's status, designated-lord and new-mark parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;

namespace Scramble.Game.Servant.UI
{
    public class DisplaySwitchButton : MonoBehaviour{ 
        /// <summary>
        /// Set by Init; SetViewStatusIndex walks this array on every change, so Init must run
        /// before the first click.
        /// </summary>
        CardView[] m_cachedCardViews = null;
        // 参照
        [SerializeField]
        private Button m_button;
        [SerializeField]
        private Text m_text;

        // キャッシュ
        private GameObject m_cachedGameObject = null;
        private Transform m_cachedTransform = null;

        /// <summary>
        /// -1 means off, and 0 to 3 are the status pages.
        /// </summary>
        private int m_viewStatusIndex = -1;
        private readonly int m_maxStatusIndex = 4;

        public GameObject cachedGameObject { get { if (m_cachedGameObject == null) { m_cachedGameObject = gameObject; } return m_cachedGameObject; } }
        public Transform cachedTransform { get { if (m_cachedTransform == null) { m_cachedTransform = transform; } return m_cachedTransform; } }

        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;

        }

        private void Start()
        {

        }

        public void Init( CardView[] _cardView)
        {
            m_cachedCardViews = _cardView;
            m_button.onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            SetViewStatusIndex(m_viewStatusIndex+1);
        }

        public void SetViewStatusIndex(int index)
        {
            m_viewStatusIndex = index;
            // Any index at or above the maximum wraps to off: from 3, a press gives 4, which
            // becomes -1.
            if (m_maxStatusIndex <= m_viewStatusIndex)
            {
                m_viewStatusIndex = -1;
            }

            // Shown one-based, so index 0 reads 1/4.
            m_text.text = (m_viewStatusIndex==-1)?"表示OFF":string.Format("{0}/{1}", m_viewStatusIndex + 1, m_maxStatusIndex);

            // Cards are dimmed to dark grey while a status page is shown, and restored to white
            // when off.
            var _color = (m_viewStatusIndex == -1) ? Color.white : new Color(0.25f, 0.25f, 0.25f);

            foreach (var cardView in m_cachedCardViews)
            {

                cardView.card.SetColor(_color);

                List<AbstractCardParts> _list = cardView.cardParts;

                foreach (var abstractCardParts in _list)
                {
                    //Abilityの奴だけ
                    if (abstractCardParts is CardStatus)
                    {
                        CardStatus _cardStatus = abstractCardParts as CardStatus;
                        // CardStatus receives the raw index, including -1 for off.
                        _cardStatus.SetIndex(m_viewStatusIndex);
                    }

                    if (abstractCardParts is CardParts_DesignatedLord)
                    {
                        CardParts_DesignatedLord _cardParts_DesignatedLord = abstractCardParts as CardParts_DesignatedLord;
                        _cardParts_DesignatedLord.SetColor(_color);
                    }

                    if (abstractCardParts is CardParts_NewMark)
                    {
                        CardParts_NewMark _newMark = abstractCardParts as CardParts_NewMark;
                        _newMark.SetColor(_color);
                    }
                }
            }
        }
    }
}
