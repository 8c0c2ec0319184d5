/*
 * Fills a basic card display. It clears the name text and sets up the card image, using the skin
 * version only when a skin record is passed.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Stub.MasterAccessor;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.InGame.View
{
    public class CardStandardData : MonoBehaviour
    {
        [SerializeField]
        private Game.Common.Card.Parts.CardImage m_cardImage;

        [SerializeField]
        private Text m_unitName;

        public void Setup(CardMasterData cardMaster, SkinMasterData skinMaster)
        {
            m_unitName.text = string.Empty;

            if (skinMaster == null)
            {
                m_cardImage.Setup(cardMaster);
            }
            else
            {
                m_cardImage.Setup(cardMaster, skinMaster);
            }


        }
    }
}
