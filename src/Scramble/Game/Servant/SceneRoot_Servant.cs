/*
 * Runs the servant deck screen. Init waits for Start, loads decks, cards, materials and skins from
 * the server, builds the deck UI and connects its events to the handlers here. Deck edits (card
 * swaps, lord changes and deck switches) change the pooled deck list in place and set
 * m_DeckAction. On leaving, OnTerm sends the decks to the server only if that flag is set and no
 * error is being handled. The card detail and bulk ether exchange popups hide or refresh the deck
 * UI through UpdateMaterial, which rereads the pooled deck list.
 */
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Game.Servant.UI;
using Scramble.Lib.Api;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Servant
{
    public class SceneRoot_Servant : AbstractSceneRoot
    {
        [SerializeField] UIServant m_uiServant;
        [SerializeField] UIExchange m_uiExchange;
        [SerializeField] ShareParts_ServantDetailStatusInstance m_servantDetailStatus;
        [SerializeField] BulkEtherExchangePopup m_bulkEtherExchangePopup;
        private UserMyDeckList m_deckList;
        private bool m_isStart = false;
        /// <summary>
        /// Scene arguments. A "BackDirect" key skips the home BGM on entry, enables the back
        /// button, stops BGM on exit and makes Back return to the previous scene.
        /// </summary>
        private Dictionary<string, object> m_arg;
        /// <summary>
        /// True once the user changes a card, the lord or the active deck. It decides whether
        /// OnTerm uploads the decks.
        /// </summary>
        private bool m_DeckAction;

        GameObject m_cachedGameObject = null;
        Transform m_cachedTransform = null;
        /// <summary>
        /// Both properties fill their cache on first read if Awake has not run yet.
        /// </summary>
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
        }

        void Start()
        {
            m_isStart = true;
        }

        protected override void OnSetArg(Dictionary<string, object> arg)
        {
            base.OnSetArg(arg);
            m_arg = arg;
        }

        protected override void OnInit()
        {
            StartCoroutine(Init());
        }

        protected override IEnumerator OnTerm()
        {
            // The connecting indicator is skipped during the tutorial, both when showing and when
            // hiding it.
            if (!TutorialManager.Instance.isTutorialing())
            {
                Menu_NowLoading.Instance.Setup_Connecting();
            }

            if (m_arg != null && m_arg.ContainsKey("BackDirect"))
            {
                Norberex.BaseSystem.Sound.SoundSystem.instance.StopGroup("bgm", true, 0f);
            }

            // Uploads every deck together with the active deck id.
            if (!Main.IsErrorHandling && m_deckList != null && m_DeckAction)
            {
                yield return Apis.Api_UpdateDeck(m_deckList.GetDataAll<UserMyDeckData>(), m_deckList.GetActiveDeckId());
            }

            if (!TutorialManager.Instance.isTutorialing())
            {
                Menu_NowLoading.Instance.Deactive_Connecting(true);
            }
        }

        IEnumerator Init()
        {
            SoundNameList.Load(SoundNameList.SE.ETHER_BULK_EXCHANGE_EFFECT);
            SoundNameList.Load(SoundNameList.SE.ETHER_BULK_EXCHANGE_COUNTUP);

            // ヘッダーとフッター設定
            Menu_Header.Instance.SetActive(true, false);
            Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE, true);
            Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.Servant);
            Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Servant, false);

            if (m_arg != null && m_arg.ContainsKey("BackDirect"))
            {

            }
            else
            {
                SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
                Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME));
            }

            // Server loading and UI setup wait until Start has run.
            while (!m_isStart)
            {
                yield return null;
            }

            yield return Apis.Api_GetUserDecks();
            yield return Apis.Api_GetUserCards();

            yield return Apis.Api_GetMaterials();
            yield return Apis.Api_GetSkins();

            // The deck list is taken from the pool only after the requests above have finished.
            m_deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
            bool enabledBackButton = (m_arg != null && m_arg.ContainsKey("BackDirect"));
            yield return m_uiServant.Init(m_deckList, enabledBackButton);

            m_uiServant.onAssign.AddListener(Assign);
            m_uiServant.onChangeLord.AddListener(ChangeLord);
            m_uiServant.onChangeDeck.AddListener(ChangeDeck);
            m_uiServant.onClickDeckCard.AddListener(OpenDetailStatus);
            m_uiServant.onClickBulkEtherExchange.AddListener(OpenBulkEtherExchange);
            m_uiServant.onDeckCopy.AddListener(OnDeckCopy);
            m_uiExchange.onUpdateCard.AddListener(UpdateMaterial);

            yield return null;

            // Cleared after setup, so the loading itself never counts as a user change.
            m_DeckAction = false;

            Menu_NowLoading.Instance.Deactive(true);

            FadeManager.Instance.FadeIn();

            TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.DECK);
        }

        private void Assign(CardView from, CardView to)
        {
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GENERAL));

            m_DeckAction = true;

            var current_deck_no = m_deckList.GetActiveDeckId();
            var decks = m_deckList.GetDeck(current_deck_no).GetCardList();
            // The slot number starts at 1. TakeWhile counts the cards before from, so a from card
            // in the third position gives 2 + 1 = 3. If from is not in the list, the count is the
            // list length plus 1.
            var cnt = decks.TakeWhile(item => item != from.userCardData).Count() + 1;
            m_deckList.SetDeckUserCard(to.userCardData.id, current_deck_no, cnt);

            // The UI is rebuilt before validation, so the swap is shown even if the deck is then
            // reported invalid.
            m_uiServant.Setup(m_deckList);

            // Problems are joined with line breaks: the deck's own error text first, then the
            // quest-banned and battle-banned card notices. One alert shows them all.
            var errorText = string.Empty;

            if (!m_deckList.GetDeck(current_deck_no).IsDeckFine)
            {
                errorText += m_deckList.GetDeck(current_deck_no).DeckErrorText;
            }
            if (m_deckList.GetDeck(current_deck_no).IsInSinbleBanCard)
            {
                if (!string.IsNullOrEmpty(errorText))
                    errorText += "\n";

                errorText += "クエスト禁止カードが入っています";
            }
            if (m_deckList.GetDeck(current_deck_no).IsInBattleBanCard)
            {
                if (!string.IsNullOrEmpty(errorText))
                    errorText += "\n";

                errorText += "バトル禁止カードが入っています";
            }
            if (!string.IsNullOrEmpty(errorText))
            {
                AlertMessage.Instance.PlayAlert(errorText);
            }
        }

        private void ChangeDeck(int index)
        {
            m_DeckAction = true;

            // UI indices start at 0 while deck ids start at 1, so index 0 selects deck 1.
            m_deckList.SetActiveDeckId(index + 1);
            m_uiServant.UpdateCard(m_deckList);
        }

        private void OnDeckCopy()
        {
            m_deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
            m_uiServant.Setup(m_deckList);
        }

        private void ChangeLord(int deckIndex, int lordId)
        {
            m_DeckAction = true;

            var deck = m_deckList.Search("deck_no", m_deckList.GetActiveDeckId()) as UserMyDeckData;
            deck.lord_id = lordId;

            var decks = m_deckList.GetUserDeckAll();
            foreach (var item in decks)
            {
                item.lord_level = UserLordsData.GetData().GetUserLoadData(item.lord_id).level;
            }

            m_uiServant.Setup(m_deckList);

            var errorText = string.Empty;

            if (!m_deckList.GetDeck(m_deckList.GetActiveDeckId()).IsDeckFine)
            {
                errorText += m_deckList.GetDeck(m_deckList.GetActiveDeckId()).DeckErrorText;
            }
            if (m_deckList.GetDeck(m_deckList.GetActiveDeckId()).IsInSinbleBanCard)
            {
                if (!string.IsNullOrEmpty(errorText))
                    errorText += "\n";

                errorText += "クエスト禁止カードが入っています";
            }
            if (m_deckList.GetDeck(m_deckList.GetActiveDeckId()).IsInBattleBanCard)
            {
                if (!string.IsNullOrEmpty(errorText))
                    errorText += "\n";

                errorText += "バトル禁止カードが入っています";
            }
            if (!string.IsNullOrEmpty(errorText))
            {
                AlertMessage.Instance.PlayAlert(errorText);
            }
        }

        private void UpdateMaterial()
        {
            m_uiServant.gameObject.SetActive(true);

            // Rereads the deck list from the pool and refreshes its card data before rebuilding.
            // The line above re-shows the servant UI that opening a card detail hides.
            m_deckList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;
            m_deckList.UpdateCardData();
            m_uiServant.Setup(m_deckList);
        }

        private void OpenDetailStatus(CardView card)
        {
            // A card with no user data is not owned, so its detail opens from master data only.
            // The owned branch also passes a callback that adds skin data to the pool.
            if (card.userCardData == null)
            {
                this.m_servantDetailStatus.OpenCardDetail(
                    card.cardMasterData,
                    () =>
                    {
                        UpdateMaterial();
                    },
                    () =>
                    {
                        m_uiServant.gameObject.SetActive(false);
                    });
            }
            else
            {
                this.m_servantDetailStatus.OpenCardDetail(
                    card.userCardData,
                    () =>
                    {
                        UpdateMaterial();
                    },
                    skinData =>
                    {
                        var pool = ServerDataPool.Instance;
                        pool.AddData(ServerDataPool.eDataType.UserCardData, skinData);
                    },
                    false,
                    () =>
                    {
                        m_uiServant.gameObject.SetActive(false);
                    });
            }
        }

        void OpenBulkEtherExchange()
        {
            // 変換対象のサーヴァントを取得
            var matLs = UserMaterialData.GetDataAll().Where(w =>
            {
                var cardMaster = CardMasterData.GetMaster(w.card_id);
                var isServant = cardMaster.isPlayable;
                // Keeps only materials still held that have a nonzero card id and a playable card.
                // ToArray runs this filter once, before the popup opens.
                return w.quantity != 0 && cardMaster.id != 0 && isServant;
            });
            m_bulkEtherExchangePopup.Open(matLs.ToArray(), () =>
            {
                // After the exchange, the UI starts its ether count-up and the deck data is
                // reloaded.
                m_uiServant.StartEtherCountUp();
                UpdateMaterial();
            });
        }

        public void Back()
        {
            // During the tutorial, Back quits the application through Menu_ApplicationQuit and
            // adds that component if it is missing.
            if (TutorialManager.Instance.isTutorialing())
            {
                var l_quit = gameObject.GetComponent<Menu_ApplicationQuit>();
                if (l_quit == null)
                {
                    l_quit = gameObject.AddComponent<Menu_ApplicationQuit>();
                }
                l_quit.Quit();

                return;
            }

            var scene = "";
            if (m_arg != null && m_arg.ContainsKey("BackDirect"))
            {
                // The key is removed, so the arguments passed on no longer ask for a direct back.
                m_arg.Remove("BackDirect");
                scene = SceneChanger.Instance.PrevActiveScene;
            }

            // With no arguments at all, Back goes to Home.
            if (m_arg == null)
            {
                scene = "Home";
            }

            SceneChanger.Instance.Change(scene, m_arg);
        }
    }
}
