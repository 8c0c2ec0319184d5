/*
 * Builds one card display on screen. Awake clones the CardImage prefab and every part prefab under
 * m_partsAnchor, and hooks the first child Button to OnClick. The Setup overloads store the data,
 * copy useSoulImage to the image, and let the image either load its own picture or take a given
 * sprite. They then pass the data to every part. The static Generate helpers clone a CardView
 * prefab and run Setup on the clone. UpdateParts replays Setup from the stored data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Scramble.Game.Common.Card.Parts;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.Common.Card
{
    /// <summary>
    /// カード表示
    /// </summary>
    public class CardView : MonoBehaviour
    {
        /// <summary>
        /// カードビュー
        /// </summary>
        [SerializeField]
        private CardImage m_prefabCard = null;

        /// <summary>
        /// カードパーツのプレハブリスト。
        /// </summary>
        [SerializeField]
        private List<AbstractCardParts> m_prefabCardParts = null;

        /// <summary>
        /// 表示位置の親オブジェクト
        /// </summary>
        [SerializeField]
        private RectTransform m_partsAnchor = null;

        /// <summary>
        /// カードビュー
        /// </summary>
        private CardImage m_card = null;
        /// <summary>
        /// カードビュー
        /// </summary>
        public CardImage card { get { return m_card; } }

        /// <summary>
        /// パーツ
        /// </summary>
        private List<AbstractCardParts> m_cardParts = new List<AbstractCardParts>();
        /// <summary>
        /// Returns the live list. Parts are created only in Awake, so the list is empty until Awake
        /// has run.
        /// </summary>
        public List<AbstractCardParts> cardParts { get { return m_cardParts; } }

        /// <summary>
        /// Copied into the image on every Setup, so a change takes effect only at the next Setup or
        /// UpdateParts.
        /// </summary>
        [SerializeField] public bool useSoulImage = false;

        /// <summary>
        /// 読み込み状態
        /// </summary>
        public bool isLoaded { get { return m_card.isLoaded; } }

        /// <summary>
        /// サーバデータ
        /// </summary>
        public UserCardData userCardData { get; private set; }

        /// <summary>
        /// マスターデータ
        /// </summary>
        public CardMasterData cardMasterData { get; private set; }

        /// <summary>
        /// ゲームオブジェクト
        /// </summary>
        private GameObject m_cachedGameObject = null;

        /// <summary>
        /// ゲームオブジェクト
        /// </summary>
        public GameObject cachedGameObjects
        {
            // Awake fills the cache. The lazy fill covers access before Awake has run.
            get
            {
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = base.gameObject;
                }
                return m_cachedGameObject;
            }
        }

        /// <summary>
        /// トランスフォーム
        /// </summary>
        private RectTransform m_cachedRectTransform = null;

        /// <summary>
        /// トランスフォーム
        /// </summary>
        public RectTransform cachedRectTransform
        {
            // Returns null when the object has no RectTransform.
            get
            {
                if (this.m_cachedRectTransform == null)
                {
                    this.m_cachedRectTransform = this.GetComponent<RectTransform>();
                }
                return this.m_cachedRectTransform;
            }
        }

        /// <summary>
        /// クリック時に呼び出されるデリゲート。
        /// </summary>
        public Action<CardView> onClick { get; set; }

        /// <summary>
        /// If Setup already ran on an object whose Awake was deferred (for example an inactive
        /// object), m_card already exists, so the null check keeps a second image from being
        /// cloned.
        /// </summary>
        void Awake()
        {
            m_cachedGameObject = base.gameObject;
            m_cachedRectTransform = this.GetComponent<RectTransform>();

            // カードビューの生成
            if (m_card == null)
            {
                m_card = Instantiate(m_prefabCard, m_partsAnchor, false) as CardImage;
            }

            // ボタンアタッチ
            Button onClickButton = GetComponentInChildren<Button>(true);
            // The true argument includes inactive children, and only the first Button found gets
            // the listener.
            if (onClickButton != null)
            {
                onClickButton.onClick.AddListener(OnClick);
            }

            // パーツの作成
            foreach (var partsPrefab in m_prefabCardParts)
            {
                m_cardParts.Add(Instantiate(partsPrefab, m_partsAnchor, false) as AbstractCardParts);
            }
        }

        void Start()
        {
        }

        public void OnClick()
        {
            // With no handler set, a click does nothing.
            if (onClick != null)
            {
                onClick(this);
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="card">カード情報</param>
        public void Setup(UserCardData card, Sprite sprite = null, bool isNonMovie = false)
        {
            // Covers Setup being called before Awake, which in the Generate helpers happens only
            // if the prefab clone starts inactive.
            if (m_card == null)
            {
                m_card = Instantiate(m_prefabCard, m_partsAnchor, false) as CardImage;
            }

            userCardData = card;
            cardMasterData = userCardData.GetCardMaster();

            m_card.cardView = this;
            m_card.useSoulImage = useSoulImage;
            // With no sprite, the image loads its own picture. isNonMovie only clears the
            // limit-break flag there. With a sprite, the image uses it directly and no loading or
            // movie starts.
            if(sprite == null)
            {
                m_card.Setup(card, isNonMovie);
            }
            else
            {
                m_card.Setup(cardMasterData, sprite);
            }
            // Only this overload sets the cardView back-reference, on both the image and the
            // parts.
            foreach (var parts in m_cardParts)
            {
                parts.cardView = this;

                parts.Setup(card);
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="card">カード情報</param>
        public void Setup(CardMasterData card, Sprite sprite = null)
        {
            if (m_card == null)
            {
                m_card = Instantiate(m_prefabCard, m_partsAnchor, false) as CardImage;
            }
            m_card.useSoulImage = useSoulImage;

            // userCardData keeps any earlier value here, and UpdateParts checks it before
            // cardMasterData.
            cardMasterData = card;
            if(sprite == null)
            {
                m_card.Setup(card); 
            }
            else
            {
                m_card.Setup(card,sprite);
            }
            foreach (var parts in m_cardParts)
            {
                parts.Setup(card);
            }
        }

        /// <summary>
        /// A given sprite takes priority over the skin, which then affects nothing. Parts receive
        /// only the master data.
        /// </summary>
        public void Setup(CardMasterData card, SkinMasterData skin, Sprite sprite = null)
        {
            if (m_card == null)
            {
                m_card = Instantiate(m_prefabCard, m_partsAnchor, false) as CardImage;
            }
            m_card.useSoulImage = useSoulImage;

            cardMasterData = card;
            if(sprite == null)
            {
                m_card.Setup(card, skin); 
            }
            else
            {
                m_card.Setup(card,sprite);
            }
            foreach (var parts in m_cardParts)
            {
                parts.Setup(card);
            }
        }

        /// <summary>
        /// Re-runs Setup with default arguments, so an earlier sprite or SkinMasterData is not
        /// reapplied. A user card still resolves its skin from skin_id.
        /// </summary>
        public void UpdateParts()
        {
            if (userCardData != null)
            {
                Setup(userCardData);
            }
            else if (cardMasterData != null)
            {
                Setup(cardMasterData);
            }
        }

        /// <summary>
        /// The image ignores this unless it is a movie image.
        /// </summary>
        public void PauseMovie( bool sw )
        {
            m_card.PauseMovie( sw );
        }

        /// <summary>
        /// カードビュー生成
        /// </summary>
        /// <param name="userCardData">ユーザーのカードデータ</param>
        /// <param name="prefab">使用するプレハブ</param>
        /// <param name="parent">親</param>
        /// <param name="worldPositionStays">ワールド座標を保持するか</param>
        /// <returns>生成したカードビュー</returns>
        static public CardView Generate(UserCardData userCardData, CardView prefab, RectTransform parent = null, bool worldPositionStays = false)
        {
            // A null prefab gives null. Instantiate runs the clone's Awake first when it is
            // active, so its parts exist before Setup.
            if (prefab == null) return null;

            var go = Instantiate(prefab, parent, worldPositionStays) as CardView;
            if (go == null) return null;
            go.Setup(userCardData);

            return go;
        }

        /// <summary>
        /// カードビュー生成
        /// </summary>
        /// <param name="masterData">マスターデータ</param>
        /// <param name="prefab">使用するプレハブ</param>
        /// <param name="parent">親</param>
        /// <param name="worldPositionStays">ワールド座標を保持するか</param>
        /// <returns>生成したカードビュー</returns>
        static public CardView Generate(CardMasterData masterData, CardView prefab, RectTransform parent = null, bool worldPositionStays = false)
        {
            if (prefab == null) return null;

            var go = Instantiate(prefab, parent, worldPositionStays) as CardView;
            if (go == null) return null;
            go.Setup(masterData);

            return go;
        }

        /// <summary>
        /// Same as the other helpers but passes the skin, which only matters when no sprite is
        /// given.
        /// </summary>
        static public CardView Generate(CardMasterData masterData, SkinMasterData skinData, CardView prefab, RectTransform parent = null, bool worldPositionStays = false)
        {
            if (prefab == null) return null;

            var go = Instantiate(prefab, parent, worldPositionStays) as CardView;
            if (go == null) return null;
            go.Setup(masterData, skinData);

            return go;
        }

    }
}
