/*
 * Base class for full-screen card enhancement effects driven by a PlayMaker state machine. Init
 * instantiates the card view. Setup fades out, picks the effect and mask sprites for the card
 * type, waits for the card to load and fades back in. Open hides the header and footer and starts
 * the machine, while Close restores them and raises onClose. Update keeps the two experience gauge
 * labels in step with their fill amounts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Lib.Sound;
using Scramble.Game.Common;
using Scramble.Game.Common.Card;
using Scramble.Game.Master;
using Scramble.Game.Sound;

namespace Scramble.Game.Servant.UI
{
    public class EffectsBase : MonoBehaviour
    {
        [System.Serializable]
        public struct CardTypeSprite
        {
            public CardMasterData.eCardType type;
            public Sprite sprite;
        }

        /// <summary>
        /// Set only by OnInstanceCardView, and Setup calls into it, so the instance must exist by
        /// then.
        /// </summary>
        CardView m_card;
        [SerializeField] private InstanceObject m_cardInstance;

        [SerializeField] private PlayMakerFSM m_fsm;
        public PlayMakerFSM fsm { get { return m_fsm; } }


        [SerializeField] private Image m_gaugeImage;
        [SerializeField] private Image m_gaugeImageEther;
        [SerializeField] private Text m_gaugeText;
        [SerializeField] private Text m_gaugeTextEther;
        [SerializeField] private Text m_beforeLevel;
        public Text beforeLevel { get { return m_beforeLevel; } }
        [SerializeField] private Text m_afterLevel;
        public Text afterLevel { get { return m_afterLevel; } }

        [SerializeField]
        private Image m_cardEffect; // 必ず覆われていないものを渡す
        [SerializeField]
        private Image m_cardMask;
        [SerializeField]
        private List<CardTypeSprite> m_cardEffectSprites;
        [SerializeField]
        private List<CardTypeSprite> m_cardMaskSprites;

        /// <summary>
        /// The total shown on both gauge labels; subclasses set it.
        /// </summary>
        public int expCount { get; protected set; }

        // キャッシュ
        GameObject m_cachedGameObject = null;
        Transform m_cachedTransform = null;

        public GameObject cachedGameObject { get { if (m_cachedGameObject == null) { m_cachedGameObject = gameObject; } return m_cachedGameObject; } }
        public Transform cachedTransform { get { if (m_cachedTransform == null) { m_cachedTransform = transform; } return m_cachedTransform; } }

        public UnityEvent onClose = new UnityEvent();

        void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;
        }

        void Start()
        {
        }

        void Update()
        {
            // The label follows the animated fill: with expCount 200 and fillAmount 0.375 it reads
            // 75/200.
            m_gaugeText.text = string.Format("{0}/{1}", Mathf.FloorToInt(expCount * m_gaugeImage.fillAmount), expCount);
            m_gaugeTextEther.text = string.Format("{0}/{1}", Mathf.FloorToInt(expCount * m_gaugeImageEther.fillAmount), expCount);
        }

        public void OnInstanceCardView(GameObject go)
        {
            m_card = go.GetComponent<CardView>();
        }

        public virtual void Init()
        {
            m_cardInstance.Instantiate();
        }

        /// <summary>
        /// エーテル強化専用
        /// </summary>
        public virtual IEnumerator Setup(UserCardData userCardData, bool isEtherPowerUp, int targetLevel)
        {
            // This overload ignores its extra arguments here and runs the plain setup; subclasses
            // can override it.
            yield return Setup(userCardData);
        }

        public virtual IEnumerator Setup(UserCardData userCardData)
        {
            bool isFadeComplete = false;
            FadeManager.Instance.FadeOut(0.5f, () => { isFadeComplete = true; });

            cachedGameObject.SetActive(true);
            // Waits one frame after activation before touching the sprites and the card view.
            yield return null;

            // First throws when a card type has no entry, so both sprite lists need an entry for
            // every card type used; a null sprite keeps the current one.
            var effectSpriteData = m_cardEffectSprites.First(item => item.type == userCardData.cardType);
            if (effectSpriteData.sprite != null)
            {
                m_cardEffect.sprite = effectSpriteData.sprite;
            }
            var maskData = m_cardMaskSprites.First(item => item.type == userCardData.cardType);
            if (maskData.sprite != null)
            {
                m_cardMask.sprite = maskData.sprite;
            }

            m_card.Setup(userCardData, null, false);
            // Waits for the card view to report loaded, then one more frame, then for the fade-out
            // to finish, so the fade-in starts only once the card is ready and the fade-out is
            // done.
            while (!m_card.isLoaded)
            {
                yield return null;
            }
            yield return null;

            while (!isFadeComplete) yield return null;
            FadeManager.Instance.FadeIn(0.5f);
        }

        public void Open()
        {
            Menu_Header.Instance.SetActive(false, false);
            Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);
            this.fsm.SendEvent("NEXT");
        }

        public void Close()
        {
            // Each singleton is tested first, so Close still deactivates the object and raises
            // onClose when either one is absent.
            if (Menu_Header.Instance) { Menu_Header.Instance.SetActive(true, false); }
            if (Menu_Footer.Instance) { Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE, true); }
            gameObject.SetActive(false);
            onClose.Invoke();
        }

        public void PlaySE(string seKey)
        {
            var _se = SoundPool.instance.GetResource(seKey, "se", "singleassets");
            // The clip is stopped before it is played, so each call with the same key restarts it.
            Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(_se);
            Norberex.BaseSystem.Sound.SoundSystem.instance.Play(_se);
        }

        public void StopSE()
        {
            var _se = SoundPool.instance.GetResource("SE_0058", "se", "singleassets");
            Norberex.BaseSystem.Sound.SoundSystem.instance.Stop(_se);
        }
    }
}
