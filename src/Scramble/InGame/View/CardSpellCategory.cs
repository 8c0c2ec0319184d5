/*
 * Activates one spell-category icon from the card's role text, taken from an index-ordered list.
 * Servant cards and cards with no category show nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Scramble.Stub.MasterAccessor;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.InGame.View
{
    /// <summary>
    /// カードスペルカテゴリアイコン
    /// </summary>
    public class CardSpellCategory : MonoBehaviour, ICardData
    {
        [SerializeField]
        private List<GameObject> m_category;

        public void SetData(CardRecord cardRecord)
        {
            if (cardRecord.GetCardType() == CardMasterData.eCardType.SERVANT)
            {
                return;
            }

            RoleTextMasterData roleTextMasterData = cardRecord.GetRoleTextMasterData();

            // A missing role-text record counts as category 0, which exits just below.
            var index = roleTextMasterData == null ? 0 : roleTextMasterData.category;

            if (index == 0)
            {
                return;
            }

            // Categories 101 and 102 map to list slots 9 and 10; any other value is used as the
            // index directly.
            switch (index)
            {
                case 101:
                    index = 9;
                    break;
                case 102:
                    index = 10;
                    break;
                default:
                    break;
            }

            // An index past the end of the list shows no icon instead of indexing out of range.
            if (m_category.Count <= index)
            {
                return;
            }
            m_category[index].SetActive(true);
        }
    }
}
