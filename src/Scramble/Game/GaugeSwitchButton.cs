/*
 * Toggles a set of card views between showing their power-up gauges and their limit-break gauges,
 * using one UI button. Init stores the card views, hooks the button and forces the power-up state.
 * Each click flips the state, redraws the label and gauge visibility through SwitchState, then
 * raises onClick with the new state. Init must run before any click, because SwitchState walks the
 * stored card-view array.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;

namespace Scramble.Game
{
    public class GaugeSwitchButton : MonoBehaviour
    {
        /// <summary>
        /// Passes the state after the switch to listeners.
        /// </summary>
        public class ButtonClickEvent : UnityEngine.Events.UnityEvent<eState> { }

        [SerializeField]
        private Button m_button;
        [SerializeField]
        private Text m_text;

        public enum eState
        {
            Powerup,
            LimitBreak
        }

        /// <summary>
        /// Current mode; it defaults to Powerup as the first enum member, and Init also sets it
        /// explicitly.
        /// </summary>
        private eState m_state;

        /// <summary>ボタンクリック時のイベント</summary>
        public ButtonClickEvent onClick = new ButtonClickEvent();

        /// <summary>キャッシュ用のcardview</summary>
        private CardView[] m_cachedCardViews = null;

        /// <summary>キャッシュ用のオブジェクト</summary>
        private GameObject m_cachedGameObject = null;

        /// <summary>キャッシュ用のトランスフォーム</summary>
        private Transform m_cachedTransform = null;

        /// <summary>キャッシュ用と初期化のためのオブジェクト</summary>
        public GameObject cachedGameObject
        {
            // Fills lazily, so reads before Awake still return the object; Awake fills both caches
            // eagerly.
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
        }

        private void Start()
        {
        }

        public void Init(CardView[] cardViews)
        {
            m_cachedCardViews = cardViews;
            m_button.onClick.AddListener(OnClick);
            SwitchState(eState.Powerup);
        }

        private void OnClick()
        {
            // The state is switched before Invoke, so listeners see the new value: a click while
            // in Powerup sends LimitBreak.
            SwitchState(m_state == eState.Powerup ? eState.LimitBreak : eState.Powerup);
            onClick.Invoke(m_state);
        }

        private void SwitchState(eState state)
        {
            m_state = state;
            // Both label texts come from the material master's top category for each material
            // type; only the power-up label gets the 所持数 suffix.
            var pGaugeName = Master.UserMaterialData.GetTopCategory(Master.UserMaterialData.eType.PowerupMaterial) + "所持数";
            var lGaugeName = Master.UserMaterialData.GetTopCategory(Master.UserMaterialData.eType.LimitOverMaterial);
            m_text.text = m_state == eState.Powerup ? pGaugeName : lGaugeName;
            // Visibility is set by alpha rather than by deactivation: each PowerUpGauge part gets
            // 1 in Powerup and 0 otherwise, each LimitBreakGauge the reverse, and other parts are
            // left untouched.
            foreach(var cardView in m_cachedCardViews)
            {
                foreach (var part in cardView.cardParts)
                {
                    if (part is PowerUpGauge)
                    {
                        var powerUpGauge = part as PowerUpGauge;
                        powerUpGauge.alpha = m_state == eState.Powerup ? 1 : 0;
                    }
                    if (part is LimitBreakGauge)
                    {
                        var limitBreakGauge = part as LimitBreakGauge;
                        limitBreakGauge.alpha = m_state == eState.LimitBreak ? 1 : 0;
                    }
                }
            }
        }
    }
}
