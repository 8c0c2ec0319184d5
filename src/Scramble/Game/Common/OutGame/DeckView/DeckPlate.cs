/*
 * Displays one deck as eight card slots plus a lord button that shows the lord's sprite and level.
 * Awake instantiates the card prefab under each anchor and forwards each card's clicks through
 * onClickCard, so Awake must run before Setup. Setup fills the slots in array order, shows blank
 * images for null entries, optionally disables clicks and hides limit-break gauges, and then calls
 * SetLord. SetLord keeps lordId and the level badge in step and falls back to the pooled user lord
 * record when no level is given.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Events;

using System;


using System.Collections.Generic;

using Scramble.Lib.Api;

using Scramble.Game.Common.Card;

using Scramble.Game.Common.Card.Parts;

using Scramble.Game.Master;



namespace Scramble.Game.Common.OutGame.DeckView

{
    public class DeckPlate : MonoBehaviour

    {

        /// <summary>
        /// Carries the clicked CardView to listeners of onClickCard.
        /// </summary>
        public class ClickButtonEvent : UnityEvent<CardView>

        {

        }



        /// <summary>

        /// カードのプレファブ

        /// </summary>

        [SerializeField]

        private CardView m_deckCardPrefab = null;



        /// <summary>

        /// カードのアンカー

        /// </summary>

        [SerializeField]

        private List<RectTransform> m_cardAnchors = null;

        /// <summary>

        /// カードの背景

        /// </summary>

        [SerializeField]

        private List<ScrambleImage> m_cardBlanks = null;



        [SerializeField]

        private Button m_lordButton = null;

        [Serializable]

        public struct LordSprite

        {

            /// <summary>
            /// Maps a lord id to the sprite shown on the lord button; SetLord looks entries up by
            /// id.
            /// </summary>
            public int id;

            public Sprite sprite;

        }



        /// <summary>
        /// When no entry matches, List.Find returns a default LordSprite, so the button gets a null
        /// sprite.
        /// </summary>
        [SerializeField]

        private List<LordSprite> m_lordSprites = null;



        [SerializeField]

        private CanvasGroup m_canvasGroup = null;



        [SerializeField]

        private PartsLordLevel m_LordLevel = null;





        // 中身のカード

        private List<CardView> m_deckCards;

        // 主人ID

        public int lordId = 1;



        /// <summary>
        /// The level shown by m_LordLevel; a negative value passed to SetLord means it is read from
        /// user lord data instead.
        /// </summary>
        private int m_LordLevelParam = 1;

        /// <summary>
        /// Exposes the button's own click event, so listeners are added directly to the Button.
        /// </summary>
        public Button.ButtonClickedEvent onClickLordButton

        {

            get { return m_lordButton.onClick; }

        }



        public ClickButtonEvent onClickCard

        {

            get;

            private set;

        }



        private GameObject m_cachedGameObject;

        public GameObject cachedGameObject

        {

            get

            {

                // Caches the lookup on first access; Awake fills the cache as well.
                if (m_cachedGameObject == null)

                {

                    m_cachedGameObject = gameObject;

                }

                return m_cachedGameObject;

            }

        }



        private Transform m_cachedTransform;

        public Transform cachedTransform

        {

            get

            {

                if (m_cachedTransform == null)

                {

                    m_cachedTransform = transform;

                }

                return m_cachedTransform;

            }

        }



        void Awake()

        {

            m_cachedGameObject = gameObject;

            m_cachedTransform = transform;



            // カードを初期化する

            lordId = 1;

            m_LordLevelParam = 1;



            m_deckCards = new List<CardView>();

            onClickCard = new ClickButtonEvent();

            // The slot count is fixed at eight, independent of the length of the deck later passed
            // to Setup.
            for (int i = 0; i < 8; ++i)

            {

                CardView card = Instantiate(m_deckCardPrefab, m_cardAnchors[i], false);

                m_deckCards.Add(card);

                Button button = card.GetComponent<Button>();

                // card is declared inside the loop, so each button's lambda reports its own
                // CardView.
                button.onClick.AddListener(() => { this.OnClick(card); });

            }

        }



        // Use this for initialization

        void Start()

        {





        }





        public void SetVisible(bool value)

        {

            // Only alpha changes; the plate stays active and its other CanvasGroup settings are
            // left as they are.
            m_canvasGroup.alpha = value ? 1.0f : 0.0f;

        }



        public void SetLoadEnable(bool value)

        {

            // Disables only the Button component on the lord button, not its GameObject.
            m_lordButton.enabled = value;

        }



        public void OnClick(CardView card)

        {

            this.onClickCard.Invoke(card);

        }



        /// <summary>

        /// セットアップ

        /// </summary>

        /// <param name="deckCards"></param>

        /// <param name="lordId"></param>

        /// <param name="enableEditDeck"></param>

        ///<param name="isOnClick"></param>

        ///<param name="lordLevel"></param>

        public void Setup(UserCardData[] deckCards, int lordId, int lordLevel, bool enableEditDeck = false, bool isOnClick = true)

        {

            // Setup never switches these back on when later called with isOnClick true, so the
            // lord button stays disabled for this plate.
            if (isOnClick == false)

            {

                m_lordButton.gameObject.GetComponent<Norberex.UI.Button.CustomButtonAddition>().enabled = false;

                m_lordButton.enabled = false;

            }



            int index = 0;

            // deckCards may hold at most eight entries; slots past its length keep whatever they
            // showed before.
            foreach (UserCardData data in deckCards)

            {

                if (data != null)

                {

                    // Clears the card's newly-added marker by master id once it is displayed in a
                    // deck.
                    UserCardData.RemoveNewAddingUserCardId(data.GetCardMaster().id);

                    m_deckCards[index].Setup(data);

                }

                // A null entry leaves the CardView unchanged and turns its blank image on; a
                // filled entry turns the blank image off.
                m_cardBlanks[index].enabled = data == null;



                if (isOnClick == false)

                {

                    m_deckCards[index].GetComponent<Button>().enabled = false;

                    m_deckCards[index].GetComponent<Norberex.UI.Button.CustomButtonAddition>().enabled = false;

                }



                // When the deck is not editable, each card's limit-break gauge is hidden by
                // setting its alpha to 0; a later Setup with editing enabled does not restore it.
                if (enableEditDeck == false)

                {

                    List<AbstractCardParts> list = m_deckCards[index].cardParts;

                    foreach (AbstractCardParts abstractCardParts in list)

                    {

                        if (abstractCardParts is LimitBreakGauge)

                        {

                            LimitBreakGauge gauge = abstractCardParts as LimitBreakGauge;

                            gauge.alpha = 0;

                        }

                    }

                }



                ++index;

            }



            // Ids of zero or below are replaced by 1, so the zero-id guard in SetLord never fires
            // from this path.
            if (lordId <= 0)

            {

                lordId = 1;

            }



            this.SetLord(lordId, lordLevel);

        }



        /// <summary>
        /// Example: DeckView calls SetLord(3) with the default level of -1, so the level comes from
        /// the user's record for lord 3; Setup instead passes an explicit level.
        /// </summary>
        public void SetLord(int lordId, int lordLevel = -1)

        {

            //idが0は主人不正

            if (lordId == 0)

            {

                return;

            }



            this.lordId = lordId;

            m_LordLevelParam = lordLevel;



            //ロード更新

            if (m_LordLevelParam < 0)

            {

                // Reads the first entry of the UserLordData pool; a record for lordId must exist,
                // because data.level is read without a null check.
                UserLordsData userLordsData = ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserLordData).GetAtIdx(0) as UserLordsData;

                LordSetData data = userLordsData.GetUserLoadData(lordId);



                m_LordLevelParam = data.level;

            }



            LordMasterData afterChara=LordMasterData.GetMaster(this.lordId);

            // The sprite is looked up by the master record's id, so the master data must contain
            // this lord.
            m_lordButton.image.sprite = m_lordSprites.Find(item => item.id == afterChara.id).sprite;

            m_LordLevel.Setup(m_LordLevelParam);



        }





        /// <summary>

        /// カードの揺れアニメーションを切り替える

        /// </summary>

        /// <param name="isShake"></param>

        public void SwitchCardShakeTween(bool isShake)

        {

            // Each card needs a YTweenRotation; stopping also resets the rotation value so the
            // cards come to rest unrotated.
            foreach (CardView item in m_deckCards)

            {

                if (isShake)

                {

                    item.GetComponent<YTweenRotation>().ResetTween();

                }

                else

                {

                    item.GetComponent<YTweenRotation>().StopTween();

                    item.GetComponent<YTweenRotation>().ResetValue();

                }

            }

        }



    }

}
