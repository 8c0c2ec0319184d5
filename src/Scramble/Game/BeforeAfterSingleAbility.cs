/*
 * Fills a before/after pair of single-ability panels for a card's limit-break, and shows an extra
 * marker when the card already has limit breaks.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

namespace Scramble.Game
{
    public class BeforeAfterSingleAbility : MonoBehaviour
    {
        [SerializeField]
        MenuParts_ServantStatusAbility m_singleAbility;
        [SerializeField]
        MenuParts_ServantStatusAbility m_afterSingleAbility;
        [SerializeField]
        GameObject m_levelUpObject;

        // キャッシュ
        GameObject m_cachedGameObject = null;
        Transform m_cachedTransform = null;

        /// <summary>
        /// Falls back to fetching the component if read before Awake has filled the cache.
        /// </summary>
        public GameObject cachedGameObject { get { if (m_cachedGameObject == null) { m_cachedGameObject = gameObject; } return m_cachedGameObject; } }
        public Transform cachedTransform { get { if (m_cachedTransform == null) { m_cachedTransform = transform; } return m_cachedTransform; } }

        void Awake()
        {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;

        }

        void Start()
        {

        }

        public void Setup(UserCardData card)
        {
            m_singleAbility.Setup(card, card.GetCardMaster());
            UserCardData user = new UserCardData();
            // The after panel uses a fresh card record that holds only the next limit-break,
            // capped at the maximum: limit_break 2 with maximum 4 gives 3, and 4 stays 4.
            user.limit_break = Mathf.Min(card.GetMaxLimitBreak(), card.limit_break + 1);
            m_afterSingleAbility.Setup(user, card.GetCardMaster());

            m_levelUpObject.SetActive(0 < card.limit_break);
        }

        public void Setup(CardMasterData master, int beforeLimit, int afterLimit)
        {
            // The maximum limit-break comes from the player's card looked up by master id, and
            // both given limits are clamped to it.
            UserCardData defUserCard = UserCardData.GetWithCardId(master.id);
            UserCardData user = new UserCardData();
            user.limit_break = Mathf.Min(defUserCard.GetMaxLimitBreak(), beforeLimit);
            m_singleAbility.Setup(user, master);

            UserCardData afterUser = new UserCardData();
            afterUser.limit_break = Mathf.Min(defUserCard.GetMaxLimitBreak(), afterLimit);
            m_afterSingleAbility.Setup(afterUser, master);
        }
    }
}
