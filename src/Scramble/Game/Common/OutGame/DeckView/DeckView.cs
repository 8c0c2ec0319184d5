/*
 * Browses the user's decks by showing one DeckPlate in the centre and sliding a second plate in
 * from the left or right with Animator triggers. Init sets the mode flags and the number of decks
 * to cycle, optionally creates the lord-select popup and the copy handler, and then Setup shows
 * the active deck on the centre plate. The back, next and index buttons set a slide guard, fire
 * "back" or "next", move the ready plate to the matching side anchor and fill it in SetIndex.
 * StateFixDeck later rebuilds the centre plate from the new deck and hides the ready plate, and
 * StateIdle clears the guard. Deck numbers start at 1 and indexes at 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Scramble.Lib.Api;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;

namespace Scramble.Game.Common.OutGame.DeckView
{
    public class DeckView : MonoBehaviour
    {
        public class ChangeDeckEvent : UnityEvent<int>
        {
        }

        /// <summary>
        /// Carries the deck index and the new lord id.
        /// </summary>
        public class ChangeLordEvent : UnityEvent<int, int>
        {
        }

        public DeckButtons deckButtons
        {
            get
            {
                return m_deckButtons;
            }
        }

        // プレハブ

        [SerializeField]
        private DeckPlate m_prefabDeckPlate = null;

        /// <summary>
        /// Instantiated only when Init is called with deck editing enabled.
        /// </summary>
        [SerializeField]
        private Menu_LordSelect m_prefabLordSelectPopup = null;

        // アンカー

        [SerializeField]
        private RectTransform m_leftAnchor = null;

        [SerializeField]
        private RectTransform m_centerAnchor = null;

        [SerializeField]
        private RectTransform m_rightAnchor = null;

        [SerializeField]
        private Animator m_animator = null;

        // インプットのボタンを格納する
        [SerializeField]
        private List<Button> m_buttons = null;

        [SerializeField]
        private DeckButtons m_deckButtons = null;

        [SerializeField]
        private Button m_backButton = null;

        [SerializeField]
        private Button m_nextButton = null;

        [SerializeField]
        private CanvasGroup m_deckPlateGroup = null;

        [SerializeField]
        private Button m_deckCopyButton = null;



        public AbstractUserDeckList DeckList
        {
            get { return m_deckList; }
        }
        public DeckPlate currentDeckPlate
        {
            get { return m_currentDeckPlate; }
        }

        // 現状のデッキ画面
        private DeckPlate m_currentDeckPlate;

        // 次のデッキ画面
        private DeckPlate m_readyDeckPlate;

        private AbstractUserDeckList m_deckList;

        /// <summary>
        /// In level-limited mode, cards and lord level are replaced by fixed values from constant
        /// master data before display.
        /// </summary>
        private bool m_EnableLevelLimited;
        private bool m_EnableEditDeck;
        /// <summary>
        /// In static-deck mode, the deck count comes from the list and the DeckButtons are never
        /// set up.
        /// </summary>
        private bool m_EnableStaticDeck;

        // デッキのインデックス
        public int currentDeckIndex { get; private set; }

        // デッキのナンバー
        public int currentDeckNo { get; private set; }

        // デッキの主人ID
        public int currentDeckLordId { get; private set; }

        // 現在の主人
        public int currentLordId
        {
            get
            {
                return currentDeckPlate.lordId;
            }
        }

        private Menu_LordSelect m_lordSelectPopup;

        // デッキ変更イベント
        public ChangeDeckEvent onChangeDeck
        {
            get;
            private set;
        }

        // 主人変更イベント
        public ChangeLordEvent onChangeLord
        {
            get;
            private set;
        }

        //　デッキコピーイベント
        public UnityEvent onDeckCopy
        {
            get;
            private set;
        }

        // input
        public bool input
        {
            // True only when every button is interactable; an empty list also yields true.
            get { return m_buttons.TrueForAll(item => item.interactable); }
            set
            {
                foreach (Button button in m_buttons)
                {
                    button.interactable = value;
                }
            }
        }

        private GameObject m_cachedGameObject;
        public GameObject cachedGameObject
        {
            get
            {
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = gameObject;
                }
                return m_cachedGameObject;
            }
        }

        private RectTransform m_cachedRectTransform;
        public RectTransform cachedRectTransform
        {
            get
            {
                if (m_cachedRectTransform == null)
                {
                    m_cachedRectTransform = GetComponent<RectTransform>();
                }
                return m_cachedRectTransform;
            }
        }

        /// <summary>
        /// Number of decks that navigation cycles through: DECK_MAX_INDEX in normal mode,
        /// deckList.Length in static mode.
        /// </summary>
        private int m_maxIndex;
        /// <summary>
        /// Set when a slide starts and cleared only by StateIdle; while it is set, all three
        /// navigation handlers ignore clicks.
        /// </summary>
        private bool nowDeckSlideAnimation;

        private void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedRectTransform = GetComponent<RectTransform>();

            this.onChangeDeck = new ChangeDeckEvent();
            this.onChangeLord = new ChangeLordEvent();
            this.onDeckCopy = new UnityEvent();

            // 現状のデッキロールを生成
            this.m_currentDeckPlate = GameObject.Instantiate(m_prefabDeckPlate, m_centerAnchor, false);
            // 移行先のデッキロールを生成
            this.m_readyDeckPlate = GameObject.Instantiate(m_prefabDeckPlate, m_leftAnchor, false);

            // Only the centre plate's lord button opens the popup, and only when Init created one;
            // the selected id comes back through SetLord.
            m_currentDeckPlate.onClickLordButton.AddListener(() =>
            {
                if (m_lordSelectPopup != null)
                {
                    m_lordSelectPopup.Open(this.SetLord, m_currentDeckPlate.lordId);
                }
            }
            );

            // The ready plate stays hidden until a slide needs it.
            m_readyDeckPlate.SetVisible(false);
        }

        // Use this for initialization
        void Start()
        {
        }

        private void OnDestroy()
        {
            if (m_lordSelectPopup != null)
            {
                // The popup is instantiated without a parent, so it is not destroyed with this
                // object and has to be removed here.
                GameObject.DestroyImmediate(m_lordSelectPopup.gameObject);
            }
        }

        public void StateLoad()
        {
            this.Finished();
        }

        public void StateFixDeck()
        {
            this.m_readyDeckPlate.SetVisible(false);

            // currentDeckNo already points at the target deck because SetIndex ran when the slide
            // began.
            UserCardData[] deckCards = m_deckList.GetDeck(this.currentDeckNo).GetCardList();

            //制限レベルが設定されている場合はこちら
            AbstractUserDeckData myDeckdata = this.GetDeckData(this.currentDeckNo);
            int lordLevel = myDeckdata.lord_level;
            
            // Example: with level limits on, every card gets the fixed level for its rarity and
            // the lord level becomes battle_fixed_lord_level, whatever the stored values are.
            if (m_EnableLevelLimited)
            {
                deckCards = ConvertLimitLevelDeck(deckCards);
                lordLevel = ConstantMasterData.GetInt("battle_fixed_lord_level");
            }

            this.m_currentDeckPlate.Setup(deckCards, myDeckdata.lord_id, lordLevel,m_EnableEditDeck);

            this.Finished();
        }

        public void StateIdle()
        {
            this.nowDeckSlideAnimation = false;
        }

        private AbstractUserDeckData GetDeckData(int deck_no)
        {
            return this.m_deckList.GetDeck(deck_no);
        }

        private void Finished()
        {
            m_animator.SetTrigger("finished");
        }

        private void Back()
        {
            m_animator.SetTrigger("back");
            // The ready plate moves to the left anchor before a back slide and to the right anchor
            // before a next slide, so it enters from the matching side.
            this.m_readyDeckPlate.cachedTransform.SetParent(m_leftAnchor, false);
        }

        private void Next()
        {
            m_animator.SetTrigger("next");
            this.m_readyDeckPlate.cachedTransform.SetParent(m_rightAnchor, false);
        }

        private void SetLord(int lordId)
        {
            this.m_currentDeckPlate.SetLord(lordId);
            // Listeners receive the zero-based deck index together with the new lord id.
            this.onChangeLord.Invoke(this.currentDeckIndex, lordId);
        }

        /// <summary>
        /// Only the ready plate is filled here; the centre plate keeps the old deck until
        /// StateFixDeck runs.
        /// </summary>
        private void SetIndex(int value)
        {
            this.currentDeckIndex = value;
            this.currentDeckNo = value + 1;

            this.m_readyDeckPlate.SetVisible(true);


            UserCardData[] deckCards= m_deckList.GetDeck(this.currentDeckNo).GetCardList();
            AbstractUserDeckData myDeckdata  = this.GetDeckData(this.currentDeckNo);
            int lordLevel = myDeckdata.lord_level;

            if (m_EnableLevelLimited)
            {
                deckCards = ConvertLimitLevelDeck(deckCards);
                lordLevel = ConstantMasterData.GetInt("battle_fixed_lord_level");
            }

            this.m_readyDeckPlate.Setup(deckCards, myDeckdata.lord_id, lordLevel, m_EnableEditDeck);

            this.Finished();

            // Read after Setup, so an id of 0 or below stored in the deck is reported as 1.
            currentDeckLordId = m_readyDeckPlate.lordId;

            if (!m_EnableStaticDeck)
                m_deckButtons.Setup(value, deckCards.Average(item => item.GetCardMaster().cost), myDeckdata.IsDeckFine);

            // Stores the deck number, not the index, as the active deck.
            m_deckList.SetActiveDeckId(this.currentDeckNo);

            this.onChangeDeck.Invoke(value);
        }

        private void Move(int index)
        {
            if (this.currentDeckIndex == index)
            {
                return;
            }

            // Example: from index 1, Move(3) fires "next" and Move(0) fires "back".
            if (index < this.currentDeckIndex)
            {
                this.Back();
            }
            else
            {
                this.Next();
            }

            this.SetIndex(index);
        }

        private void NextIndex()
        {
            // Because currentDeckNo equals index plus 1, it is already the next index. With
            // m_maxIndex 5, index 2 goes to 3 and index 4 wraps to 0.
            int value = this.currentDeckNo<m_maxIndex?  this.currentDeckNo: 0;

            this.Next();
            this.SetIndex(value);
        }

        private void BackIndex()
        {
            // With m_maxIndex 5, index 3 goes to 2 and index 0 wraps to 4.
            int value = 0 <= this.currentDeckIndex - 1 ? this.currentDeckIndex - 1 : m_maxIndex - 1;
            this.Back();
            this.SetIndex(value);
        }



        public void OnClickBackButton()
        {
            if(nowDeckSlideAnimation)
            {
                return;
            }

            nowDeckSlideAnimation = true;

            this.BackIndex();
        }

        public void OnClickNextButton()
        {
            if(nowDeckSlideAnimation)
            {
                return;
            }
     

             nowDeckSlideAnimation = true;

            this.NextIndex();
        }

        public void OnClickDeckIndexButton(int index)
        {
            // The same-index check must run before the guard is set, because Move returns without
            // animating, so no StateIdle would clear the flag.
            if (nowDeckSlideAnimation || this.currentDeckIndex == index)
            {
                return;
            }
            nowDeckSlideAnimation = true;

            this.Move(index);
        }

        /// <summary>
        /// Deck count used when static-deck mode is off.
        /// </summary>
        readonly int DECK_MAX_INDEX = 5;

        public void Init(AbstractUserDeckList deckList, bool enableEditDeck, bool enableLevelLimited = false,bool isOnClick=true, bool enableStaticDeck=false, bool canDeckCopy=false)
        {
            m_EnableEditDeck = enableEditDeck;
            m_EnableLevelLimited = enableLevelLimited;
            m_EnableStaticDeck = enableStaticDeck;

            if (m_EnableStaticDeck)
            {
                m_maxIndex = deckList.Length;
                // With one deck or none, the back and next buttons are hidden because there is
                // nothing to cycle to.
                bool enableDeckButton = m_maxIndex > 1;
                m_backButton.gameObject.SetActive(enableDeckButton);
                m_nextButton.gameObject.SetActive(enableDeckButton);
            }
            else
            {
                m_maxIndex = DECK_MAX_INDEX;
            }

            if (enableEditDeck == true)
            {
                m_lordSelectPopup = GameObject.Instantiate(m_prefabLordSelectPopup);
                m_lordSelectPopup.gameObject.SetActive(false);
            }


            if (m_deckCopyButton != null)
            {
                m_deckCopyButton.gameObject.SetActive(canDeckCopy);
                // Init adds this listener each time it runs. The current deck is passed as
                // UserMyDeckData, and the as cast yields null for other deck types.
                m_deckCopyButton.onClick.AddListener(() =>
                {
                    ScrambleDialogUtil.ShowDialog_DeckCopy(this.GetDeckData(this.currentDeckNo) as UserMyDeckData, currentDeckNo, currentDeckIndex, () =>
                    {
                        // onDeckCopy fires only from the dialog's completion callback.
                        if (onDeckCopy != null)
                        {
                            onDeckCopy.Invoke();
                        }
                    });
                });
            }

            this.Setup(deckList, enableEditDeck, enableLevelLimited, isOnClick,enableStaticDeck);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="deckList"></param>
        public void Setup(AbstractUserDeckList deckList, bool enableEditDeck, bool enableLevelLimited = false, bool isOnClick = true, bool enableStaticDeck = false)
        {
            this.m_deckList = deckList;

            // The active deck id is a 1-based deck number; the index below is derived by
            // subtracting 1.
            int deckId = this.m_deckList.GetActiveDeckId();
            UserCardData[] deckCards = m_deckList.GetDeck(deckId).GetCardList();

            AbstractUserDeckData myDeckdata = this.GetDeckData(deckId);
            int lordLevel = myDeckdata.lord_level;

            if (m_EnableLevelLimited)
            {
                deckCards = ConvertLimitLevelDeck(deckCards);
                lordLevel = ConstantMasterData.GetInt("battle_fixed_lord_level");
            }

            // This is the only call that passes isOnClick, so a plate's click state is decided at
            // setup and carried through later slides.
            this.m_currentDeckPlate.Setup(deckCards, myDeckdata.lord_id, lordLevel, enableEditDeck,isOnClick);

            this.currentDeckIndex = deckId - 1;
            this.currentDeckNo = deckId;

            currentDeckLordId = m_currentDeckPlate.lordId;

            if (!enableStaticDeck)
            {
                m_deckButtons.Setup(this.currentDeckIndex, deckCards.Average(item => item.GetCardMaster().cost), myDeckdata.IsDeckFine);

                foreach (var item in this.m_deckList.GetUserDeckAll())
                {
                    // Flags every deck that is not IsDeckFine, not just the active one.
                    this.m_deckButtons.SetAlertBadge(!item.IsDeckFine, item.deck_index);
                }
            }
        }


        public bool EnableLevelLimited
        {
            get
            {
                return m_EnableLevelLimited;
            }
        }

        // デッキ上限を考慮したデッキを生成
        private UserCardData[] ConvertLimitLevelDeck(UserCardData[] deckCards)
        {
            //デッキ上限情報
            ConstantMasterData[] constantMasterDatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).GetDataAll<ConstantMasterData>();

            // All four keys must exist with integer values; a missing key leaves null here and
            // int.Parse then fails.
            ConstantMasterData normalLimitData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare1_card_level");
            ConstantMasterData rareLimitData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare2_card_level");
            ConstantMasterData srareLimitData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare3_card_level");
            ConstantMasterData ssrareLimitData = constantMasterDatas.FirstOrDefault(item => item.key == "battle_fixed_rare4_card_level");

            Dictionary<CardMasterData.eRarity, int> rarelimitList = new Dictionary<CardMasterData.eRarity, int>();
            rarelimitList.Add(CardMasterData.eRarity.NORMAL, int.Parse(normalLimitData.value));
            rarelimitList.Add(CardMasterData.eRarity.RARE, int.Parse(rareLimitData.value));
            rarelimitList.Add(CardMasterData.eRarity.SUPERRARE, int.Parse(srareLimitData.value));
            rarelimitList.Add(CardMasterData.eRarity.ULTIMATERARE, int.Parse(ssrareLimitData.value));


            // Example: if the value for battle_fixed_rare2_card_level were "30", every RARE card
            // would appear at level 30. A rarity outside these four keys has no dictionary entry
            // and throws.
            List<UserCardData> convertedDeck = new List<UserCardData>();
            foreach (UserCardData item in deckCards)
            {
                // The level is set on the object returned by GetPreviewObject, and that object is
                // what the plate displays.
                UserCardData.UserCardDataPreview previewCard = item.GetPreviewObject();
                previewCard.level = rarelimitList[item.rarity];
                convertedDeck.Add(previewCard);
            }

            deckCards = convertedDeck.ToArray();

            return convertedDeck.ToArray();
        }

        public IEnumerator UpdateDeck()
        {
            // Sends every UserMyDeckData in the list together with the current deck number;
            // callers must yield on this to wait for the request.
            yield return Apis.Api_UpdateDeck(this.m_deckList.GetDataAll<UserMyDeckData>(), this.currentDeckNo);
        }
    }
}
