/*
 * Shows a user card's displayLevel as text. SetCardLevel writes any integer given to it, and Setup
 * from master data leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game.Master;

namespace Scramble.Game.Common.Card.Parts
{
	public class CardLevel : AbstractCardParts
	{
		[SerializeField]
		private Text m_level;

		public void SetCardLevel(int pCardLevel)
		{
			m_level.text = ""+pCardLevel;
		}

		public override void Setup(Scramble.Game.Master.UserCardData userCardData)
		{
			base.Setup(userCardData);
			m_level.text = userCardData.displayLevel.ToString();
		}
	}
}
