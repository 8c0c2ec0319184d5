/*
 * Shows when a card becomes obtainable. Cards flagged is_unowned_hide hide this part. Otherwise
 * the part is shown only while the master release date is still ahead of the current time. In that
 * case it shows a fixed label for precedence cards, or else a count of the whole days left.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using Scramble.Lib.Util;

namespace Scramble.Game.Common.Card.Parts
{
	/// <summary>
	/// カードの解禁情報表示.
	/// </summary>
	public class CardParts_UnlockCondition : AbstractCardParts
	{
#region member
		[SerializeField]
		private Text		m_unlockConditionText;
#endregion member

#region public function


		public override void Setup( CardMasterData cardMasterData )
		{
			base.Setup( cardMasterData );

			if (!cardMasterData.is_unowned_hide)
			{
				var now = UnixTime.DateTimeNow;
				// A release date in the past gives a negative span, which takes the else branch,
				// clears the text and hides the part.
				var timeSpan = cardMasterData.ReleaseAtDate - now;

				if (timeSpan.TotalMinutes >= 0)
				{
					this.gameObject.SetActive(true);

					if(cardMasterData.is_precedence)
                    {
						m_unlockConditionText.text = "先行入手可能";
                    }
					else if (timeSpan.TotalMinutes  >= 0)
					{
						// Days counts whole days only, so a release 1 day and 23 hours away shows
						// 1.
						m_unlockConditionText.text = "追加まであと"+timeSpan.Days+"日";
					}
					return;

				}
				else 
				{
					m_unlockConditionText.text = string.Empty;
					this.gameObject.SetActive(false);
				}
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}

#endregion public function
	}
}
