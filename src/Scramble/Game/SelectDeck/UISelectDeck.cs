/*
 * Drives the deck selection screen. Init instantiates the plate for the quest type and waits until
 * the deck view and quest plate have been reported through the OnInstance callbacks. It then fills
 * both and runs CheckSortie to decide whether the decide button can be used. Button presses and
 * deck or lord taps are passed on to Action properties set by the owning scene. CheckSortie runs
 * again on every deck change; when the deck is unusable it shows banned cards, grays the decide
 * button and writes a reason text.
 */
using Boo.Lang;
using DG.Tweening;
using Scramble.Game;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Common.OutGame.DeckView;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SelectDeck
{
	public class UISelectDeck : MonoBehaviour
	{
		[SerializeField]
		private InstanceObject m_singleQuestPlateInstance;

		[SerializeField]
		private InstanceObject m_multiQuestPlateInstance;

        [SerializeField]
        private InstanceObject m_promotionBattlePlateInstance;

        // デッキビュー
        private DeckView m_deckView;
        /// <summary>
        /// Write-only; it shows or hides the tips button and does nothing if no button is assigned.
        /// </summary>
        public bool IsRenderTipsButton {
            set {
                if (m_TipsButton != null) {
                    m_TipsButton.gameObject.SetActive(value);
                }
            }
        }
        /// <summary>
        /// Reads the deck view's event directly, so it only works after OnInstanceDeckView has run.
        /// </summary>
        public DeckView.ChangeDeckEvent onChangeDeck {
            get {
                return m_deckView.onChangeDeck;
            }
        }
        public System.Action onClickDecide { get; set; }
        public System.Action onClickDeck { get; set; }
        public System.Action onClickBack { get; set; }
        public System.Action onClickTips { get; set; }

        [SerializeField]
        private UnityEngine.UI.Button m_decideButton;

        [SerializeField]
        private UnityEngine.UI.Button m_backButton;

        [SerializeField]
        private UnityEngine.UI.Button m_TipsButton;

        [SerializeField]
        private UnityEngine.UI.Text m_fixedLordText;

        // 選んでいるDeckNo
        public int deckId {
            get {
                return m_deckView.currentDeckNo;
            }
        }

        // 選んでいるロードのID
        public int lordId {
            get {
                return m_deckView.currentDeckLordId;
            }
        }

        // 固定ロードの名前
        public string fixedLordName {
            // Looks the fixed lord up in the lord master on every read and returns an empty string
            // when the id has no entry.
            get {
                LordMasterData lordMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).Search(m_fixedLordId.ToString()) as LordMasterData;
                return lordMasterData == null ? string.Empty : lordMasterData.name;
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

        /// <summary>
        /// -1 means no fixed lord. Any other value requires the current deck's lord to match it in
        /// CheckSortie.
        /// </summary>
        int m_fixedLordId;

        /// <summary>
        /// Selects which ban flag CheckSortie applies: single quests use is_single_ban and every
        /// other type uses is_battle_ban.
        /// </summary>
        AbstractSceneRootDeck.eDeckType m_questType;

        /// <summary>
        /// Set only through OnInstanceQuestPlate; Init waits for it.
        /// </summary>
        AbstractQuestPlate m_questPlate;

        void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;

            // Registered in Awake, so the listeners exist before Init. Each handler calls its
            // Action only when one has been set.
            m_decideButton.onClick.AddListener(OnClickDecide);
            m_backButton.onClick.AddListener(OnClickBack);
            m_TipsButton.onClick.AddListener(OnClickTips);
        }

        // Use this for initialization
        void Start()
        {
        }

        void OnClickDecide()
        {
            if (onClickDecide == null)
            {
                return;
            }
            onClickDecide();
        }

        void OnClickBack()
        {
            if (onClickBack == null)
            {
                return;
            }
            onClickBack();
        }

        void OnClickTips()
        {
            if (onClickTips == null)
            {
                return;
            }
            onClickTips();
        }

        /// <summary>
        /// Card taps and lord taps both call the same onClickDeck action, and the tapped card is
        /// not passed on.
        /// </summary>
        public void OnClickCard(CardView cardView)
        {

            if (onClickDeck == null) {
                return;
            }
            onClickDeck();
        }

        public void OnClickLord() {
            if (onClickDeck == null) {
                return;
            }
            onClickDeck();
        }

        /// <summary>
        /// Init loops until this callback has set m_deckView. From then on, every deck change
        /// re-runs CheckSortie.
        /// </summary>
        public void OnInstanceDeckView(GameObject go)
        {
            m_deckView = go.GetComponent<DeckView>();
            m_deckView.onChangeDeck.AddListener(OnDeckChange);
        }


        public void OnInstanceQuestPlate(GameObject go)
        {
            this.m_questPlate = go.GetComponent<AbstractQuestPlate>();
        }

        /// <summary>
        /// The index is unused; CheckSortie always reads the deck view's current deck.
        /// </summary>
        public void OnDeckChange(int index) {
            CheckSortie();
        }

        /// <summary>
        /// デッキ編成のセットアップ
        /// </summary>
        /// <param name="type">クエストの種類</param>
        /// <param name="dataTexts">クエスト情報の表示テキスト</param>
        /// <param name="fixedLordId">固定のロードを指定する場合 使用不能な場合はdeck.remain_lord_countが0</param>
        /// <returns></returns>
        public IEnumerator Init(AbstractSceneRootDeck.eDeckType type, QuestDetailDataText.Value[] dataTexts, int fixedLordId) {
            // Only the plate for the given type is instantiated. The wait below relies on
            // OnInstanceQuestPlate being called for that plate.
            switch (type) {
                case AbstractSceneRootDeck.eDeckType.SingleQuest:
                    m_singleQuestPlateInstance.Instantiate();
                    break;
                case AbstractSceneRootDeck.eDeckType.MultiQuest:
                    m_multiQuestPlateInstance.Instantiate();
                    break;
                case AbstractSceneRootDeck.eDeckType.PromotionBattle:
                    m_promotionBattlePlateInstance.Instantiate();
                    break;
            }

            m_questType = type;

            // m_deckViewとm_questPlateがnullなら出来るまで待つ
            while (m_deckView == null) { yield return null; }
            while (m_questPlate == null) { yield return null; }

            // Setup is virtual, so the promotion plate ignores these texts and builds its own
            // content from arena status.
            m_questPlate.Setup(dataTexts);

            UserMyDeckList deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;

            // Init and Setup both receive the user's deck list from ServerDataPool, with the same
            // false flag.
            m_deckView.Init(deckList, false);
            m_deckView.Setup(deckList, false);

            // Listeners are added to the plate that is current at this moment.
            m_deckView.currentDeckPlate.onClickCard.AddListener(OnClickCard);
            m_deckView.currentDeckPlate.onClickLordButton.AddListener(OnClickLord);

            // Stored just before CheckSortie reads it, so the first check already uses this call's
            // fixed lord.
            m_fixedLordId = fixedLordId;
            CheckSortie();
        }

        /// <summary>
        /// 編成完了ボタン押下可能かチェック(禁止カードチェック時に編成ディスティネーションにセットしておきます)
        /// </summary>
        private void CheckSortie() {
            // The deck state and the lord match together decide isSortie; a banned card later
            // forces it to false.
            bool isFineDeck = m_deckView.DeckList.GetDeck(deckId).IsDeckFine;
            // With fixed id 12, a current lord of 12 passes and a current lord of 7 fails; with -1
            // every lord passes.
            bool isDecidedLordFixed = (m_fixedLordId == -1 || m_deckView.currentDeckLordId == m_fixedLordId);
            bool isSortie = isFineDeck && isDecidedLordFixed;

            // 禁止カードチェック
            bool isContainBanCard = false;
            var data = m_deckView.DeckList.GetDeck(deckId);
            UserCardData[] cards = data.GetCardList();
            Boo.Lang.List<UserCardData> banCardList = new Boo.Lang.List<UserCardData>();
            foreach (UserCardData card in cards)
            {
                CardMasterData cardMaster = card.GetCardMaster();
                if (cardMaster != null)
                {
                    // A card with is_battle_ban but not is_single_ban blocks a multi quest or
                    // promotion battle, but not a single quest.
                    if (m_questType == AbstractSceneRootDeck.eDeckType.SingleQuest && cardMaster.is_single_ban)
                    {
                        // シングル禁止カードを含んでいる
                        isContainBanCard = true;
                        banCardList.Add(card);
                    }
                    else if (m_questType != AbstractSceneRootDeck.eDeckType.SingleQuest && cardMaster.is_battle_ban)
                    {
                        // バトル禁止カードを含んでいる
                        isContainBanCard = true;
                        banCardList.Add(card);
                    }
                }
            }
            if (isContainBanCard)
            {
                // The dialog opens on every check that finds banned cards, which includes each
                // deck change.
                ScrambleDialogUtil.ShowDialog_BanCardList(banCardList.ToArray());
                // Survives only when the deck is fine and the lord matches; otherwise the branch
                // below overwrites this text.
                m_fixedLordText.text = string.Format("デッキに使用禁止カードが含まれています");
                isSortie = false; // 出撃ボタンは押下禁止です

            }

            // A usable deck removes the grayscale, enables the button and hides the reason text.
            // The else branch does the reverse.
            if (isSortie)
            {
                // 出撃フラグが立っている
                m_fixedLordText.enabled = false;
                ScrambleImage scrImage = m_decideButton.GetComponent<ScrambleImage>();
                if (scrImage != null)
                {
                    scrImage.grayscaleMode = false;
                }
                if (m_decideButton != null)
                {
                    m_decideButton.enabled = true;
                }
            }
            else
            {
                // 出撃ボタンを止める
                m_fixedLordText.enabled = true;
                ScrambleImage scrImage = m_decideButton.GetComponent<ScrambleImage>();
                if (scrImage != null)
                {
                    scrImage.grayscaleMode = true;
                }
                if (m_decideButton != null)
                {
                    m_decideButton.enabled = false;
                }

                // 固定ロード時:固定ロード付き、専用カードチェックの逆検索を行い適切な禁止ロードメッセージを表示
                if (!isFineDeck)
                {
                    m_fixedLordText.text = string.Format("デッキに専用カードが含まれています");
                }
                else if (!isDecidedLordFixed)
                {
                    LordMasterData masterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).Search(m_fixedLordId.ToString()) as LordMasterData;
                    if (masterData != null)
                    {
                        m_fixedLordText.text = string.Format("※本クエストのロードは{0}固定です※", masterData.name);
                    }
                    else
                    {
                        // Reached when the fixed id has no lord master entry; the id itself is
                        // shown in the message.
                        m_fixedLordText.text = string.Format("エラー：未登録のロードが選択されています。(ID:{0})", m_fixedLordId);
                    }
                }
            }
        }
	}
}
