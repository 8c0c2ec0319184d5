/*
 * Drives a footer card's on-screen movement and selection state for both hand and preview cards.
 * The card eases toward m_targetPos each frame: OnFooter aims it at a point derived from the
 * touch, and ReturnSelfPosition aims it back at its parent's centre. OnField places it directly
 * and hides the size root. Selecting shows the card's mana cost on the shared gauge, and
 * deselecting hides the gauge. Subclasses supply the type checks, the drag rule and the
 * view-refresh hooks.
 */
using UnityEngine;
using Scramble.Game.Sound;
using Scramble.InGame;
using Scramble.InGame.Model;

namespace Scramble.InGame.View
{
    public abstract class FooterCardViewBase : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_sizeRoot = null;

        [SerializeField]
        private float m_trackingStrength = 2f;

        // フッタにある場合のポジション
        protected Vector3 m_originPos;
        protected Vector3 m_originScale;

        // 現在表示xy
        private Vector3 m_targetPos;

        private bool m_isMoving;

        /// <summary>
        /// These serialized debug fields only mirror the latest magnitude, move step and touch so
        /// they can be inspected in the editor.
        /// </summary>
        [SerializeField]
        private float m_debugMagnitude;

        [SerializeField]
        private Vector3 m_debugMoveVec;

        [SerializeField]
        private Vector3 m_debugTouchPos;

        protected Transform m_canvasTransform = null;
        protected ManaCostGaugeView m_manaCostGaugeView = null;
        protected bool m_selected = false;

        protected Scramble.InGame.Model.Card m_card = null;

        public virtual void Select()
        {
            // Calls the model card's GetCost, so the card must be assigned before selection.
            Utility.PlaySE(SoundNameList.SE.CARD_TOUCH, 0f);

            m_manaCostGaugeView.Show( m_card.GetCost() );
            m_selected = true;
        }

        public virtual void Deselect()
        {
            m_manaCostGaugeView.Hide();
            m_selected = false;
        }

        public Transform canvasTransform
        {
            set
            {
                m_canvasTransform = value;
            }
        }

        public ManaCostGaugeView manaCostGaugeView
        {
            set
            {
                m_manaCostGaugeView = value;
            }
        }

        public bool selected { get { return m_selected; } }

        public void Start()
        {
            if (null == transform.parent)
            {
                return;
            }

            m_originPos = transform.parent.localPosition;
        }

        /// <summary>
        /// These hooks do nothing by default; subclasses override the ones they need.
        /// </summary>
        public virtual void SetCardTalonToHand(RectTransform target, float setIntervalTime = 0f)
        {}

		public virtual void SetCardStatus()
        {}

        public virtual void UpdateCardView(float manaValue)
        {}
        
        public virtual void UpdateNextCardView()
        {}

        public abstract bool IsCard();
        public abstract bool IsUS();

        public abstract bool CanDrag( Scramble.InGame.Controller.InGameController igc );

        public Scramble.InGame.Model.Card card
        {
            get
            {
                return m_card;
            }
            set
            {
                m_card = value;
            }
        }

        public void Update()
        {
            if (!m_isMoving)
            {
                return;
            }

            var moveVec = m_targetPos - transform.localPosition;
            m_debugMagnitude = moveVec.magnitude;
            if (moveVec.magnitude <= 0.01f)
            {
                transform.localPosition = m_targetPos;
                moveVec = Vector3.zero;

                m_isMoving = false;
                return;
            }
            m_debugMoveVec = moveVec;

            // Each frame covers 1/m_trackingStrength of the remaining gap. With the default of 2,
            // a gap of 100 becomes 50, then 25, and the card snaps exactly once the gap is 0.01 or
            // less.
            transform.localPosition += moveVec / m_trackingStrength;
        }

        public void ReturnSelfPosition()
        {
            // Local zero is the parent slot's position, so the card glides back to its slot.
            m_targetPos = Vector2.zero;
            m_isMoving = true;
            m_sizeRoot.SetActive(true);
            this.gameObject.transform.localScale = Vector3.one * 1f;
        }

        public void ReleaseCard()
        {
            ReturnSelfPosition();
            Deselect();
        }

        /// <summary>
        /// m_isMovingのフラグを直接切り替える。
        /// </summary>
        public void ReleaseForce()
        {
            ReleaseCard();
            // ReleaseCard starts the glide home; clearing the flag afterwards stops Update from
            // moving the card.
            m_isMoving = false;
        }

        public virtual void OnFooter(Vector3 tapPosition)
        {
            m_debugTouchPos = tapPosition;
            Vector3 targetPos = new Vector3();
            // Converts the touch to canvas units and centres x on a 640-wide layout. With
            // heightRate 1 and a 1000-pixel screen, a tap at x 500 gives 500 - 180 = 320.
            targetPos.x = InputChecker.heightRate * tapPosition.x - (InputChecker.heightRate * Screen.width - 640f) * 0.5f;
            targetPos.y = InputChecker.heightRate * tapPosition.y;
            targetPos.z = -20f;

            m_targetPos = (targetPos - m_originPos * 0.95f - new Vector3( 185, 100, 0f ) ) * InputChecker.footerDragRatio;

            m_targetPos -= new Vector3( 53, 89, 0f );

            m_isMoving = true;

            m_sizeRoot.SetActive(true);

            float scalingSpeed = 1f;
            if (m_targetPos.y > 0)
            {
                // The card shrinks as it rises above its slot: y 0 gives scale 1, y 45 gives 0.6
                // and y 90 gives 0.2, falling further above that.
                scalingSpeed = (1f * 0.8f) * (1f - (m_targetPos.y / 90f)) + 0.2f;
            }

            this.gameObject.transform.localScale = new Vector3( scalingSpeed, scalingSpeed, scalingSpeed );
        }

        public virtual void OnField(Vector3 spawnPosition)
        {
            m_debugTouchPos = spawnPosition;
            Vector3 targetPos = new Vector3();
            targetPos.x = InputChecker.heightRate * spawnPosition.x - ( InputChecker.heightRate * Screen.width - 640f) * 0.5f;
            targetPos.y = InputChecker.heightRate * spawnPosition.y;
            targetPos.z = -20f;

            // たまに変に表示してしまう問題があるので
            // カード自身の足元に表示することにします。 メカが高さの基準です。
            // フッターに追随した時と同じ動きをします。
            // ちょうど表示したい高さが下記です・・・
            targetPos += new Vector3( 250f, 460f );

            // 引っ張って表示した部分のカード描写
            targetPos *= 1.26f;

            // footerdrag分を相殺する
            transform.localPosition = ( targetPos - m_originPos * 1.05f - new Vector3( 185, 100, 0f ) ) * InputChecker.footerDragRatio;

            m_isMoving = true;

            // Hiding the size root leaves only the part drawn on the field.
            m_sizeRoot.SetActive(false);
        }
    }
}
