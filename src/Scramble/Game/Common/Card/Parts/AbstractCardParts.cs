/*
 * Base for every card display part. It caches the GameObject and Transform, holds a back-reference
 * to its CardView, and offers two empty virtual Setup overloads. CardView calls one with user data
 * or the other with master data. Subclasses override only the Setup overload they need, so the
 * other one does nothing for them.
 */
using UnityEngine;

namespace Scramble.Game.Common.Card.Parts
{
    /// <summary>
    /// カード表示パーツ基本
    /// </summary>
    public class AbstractCardParts : MonoBehaviour
    {
        /// <summary>
        /// カード表示情報
        /// </summary>
        public CardView cardView { get; set; }

        /// <summary>
        /// ゲームオブジェクト
        /// </summary>
        private GameObject m_cachedGameObject = null;

        /// <summary>
        /// ゲームオブジェクト
        /// </summary>
        public GameObject cachedGameObject
        {
            // Awake fills this early. The lazy fill keeps the getter working before Awake, or if a
            // subclass's Awake skips base.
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
        private Transform m_cachedTransform = null;

        /// <summary>
        /// トランスフォーム
        /// </summary>
        public Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                {
                    m_cachedTransform = base.transform;
                }
                return m_cachedTransform;
            }
        }

        /// <summary>
        /// 起動時処理
        /// </summary>
        virtual protected void Awake()
        {
            // Overrides should call base.Awake to fill the caches early, though the getters still
            // work without it.
            m_cachedGameObject = base.gameObject;
            m_cachedTransform = base.transform;
        }

        /// <summary>
        /// 開始前処理
        /// </summary>
        virtual protected void Start()
        {
        }

        /// <summary>
        /// 初期化(ServerDataから)
        /// </summary>
        /// <param name="userCardData">ユーザーのカードデータ</param>
        public virtual void Setup(Scramble.Game.Master.UserCardData userCardData)
        {
        }

        /// <summary>
        /// 初期化(MasterDataから)
        /// </summary>
        /// <param name="cardMasterData">カードのマスターデータ</param>
        public virtual void Setup(Scramble.Game.Master.CardMasterData cardMasterData)
        {
        }
    }
}
