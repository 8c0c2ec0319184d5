/*
 * Shows a card's cost in the m_level label. Master data supplies the cost directly, and a user
 * card supplies it through the master record returned by GetCardMaster. Both overloads let the
 * base Setup run first.
 */
namespace Scramble.Game.Common.Card.Parts
{
    using UnityEngine;
    using UnityEngine.UI;
    using Scramble.Game.Master;
    using Scramble.Lib.Api;

    public class CardManaCost : AbstractCardParts
    {
        #region member

        [SerializeField]
        private Text m_level;

        #endregion member


        #region public function


        public override void Setup(CardMasterData cardMasterData)
        {
            base.Setup(cardMasterData);
            m_level.text = cardMasterData.cost.ToString();
        }


        public override void Setup(UserCardData userCardData)
        {
            base.Setup(userCardData);
            m_level.text = userCardData.GetCardMaster().cost.ToString();
        }

        #endregion public function
    }
}
