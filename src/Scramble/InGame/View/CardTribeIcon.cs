/*
 * Shows the race icon on a card. SetData activates the one GameObject in TribeIconList that
 * matches the card's race, and hides the whole icon root for any other race. It never deactivates
 * an icon or reactivates the root, so icons or a hidden root left by an earlier call stay that
 * way.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using UnityEngine;

namespace Scramble.InGame.View
{
    /// <summary>
    /// カードの種族アイコン
    /// </summary>
    public class CardTribeIcon : MonoBehaviour, ICardData
    {
        /// <summary>
        /// Parent of all the race icons. Deactivating it hides the icon area whatever the
        /// individual icons' state.
        /// </summary>
        [SerializeField] private GameObject m_tribeRoot = null;
        [SerializeField] private TribeIconList m_tribeIconList = null;

        /// <summary>
        /// 種族アイコンリスト
        /// </summary>
        [System.Serializable]
        public class TribeIconList
        {
            public GameObject beast;
            public GameObject devil;
            public GameObject seaMonster;
            public GameObject god;
            public GameObject undead;
        }

        /// <summary>
        /// 紋章データ登録
        /// </summary>
        /// <param name="cardRecord">紋章データ</param>
        public void SetData(CardRecord cardRecord)
        {
            switch (cardRecord.GetRaceType())
            {
                // JINJYU activates the beast icon.
                case UnitMasterData.eKind.JINJYU:
                    m_tribeIconList.beast.SetActive(true);
                    break;

                case UnitMasterData.eKind.DEVIL:
                    m_tribeIconList.devil.SetActive(true);
                    break;

                case UnitMasterData.eKind.SEAMONSTER:
                    m_tribeIconList.seaMonster.SetActive(true);
                    break;

                case UnitMasterData.eKind.GOD:
                    m_tribeIconList.god.SetActive(true);
                    break;

                case UnitMasterData.eKind.UNDEAD:
                    m_tribeIconList.undead.SetActive(true);
                    break;

                // Races without a case hide the root but leave each icon's own active state
                // unchanged.
                default:
                    m_tribeRoot.SetActive(false);
                    break;
            }
        }
    }
}
