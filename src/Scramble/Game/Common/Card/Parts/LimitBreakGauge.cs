/*
 * Shows how many more cards are needed for the next limit break. Setup subtracts the user card's
 * limit_exp from GetNextLimitBreakExp, writes the result into the gauge text, and hides the whole
 * part when the result is 0 or below. alpha forwards to the CanvasGroup, and tween switches the
 * YTween on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Lib.Util;
using Scramble.Lib.Api;

namespace Scramble.Game.Common.Card.Parts
{
	/// <summary>
	/// パワーアップゲージのカード.
	/// </summary>
	public class LimitBreakGauge : AbstractCardParts
	{
		#region member
		[SerializeField]
		private Image		m_gauge;
		[SerializeField]
		private CanvasGroup		m_fillGauge;
		[SerializeField]
		private CanvasGroup		m_canvasGroup;
		[SerializeField]
		private Text		m_gaugeText;
		[SerializeField]
		private YTween			m_tween;

		#endregion member
		#region プロパティ.


		public float alpha
		{
			set { m_canvasGroup.alpha = value; }
			get { return m_canvasGroup.alpha; }
		}

		public bool tween
		{
			set { m_tween.enabled = value; }
			// The getter reports only whether a YTween is assigned, not whether it is enabled.
			get { return m_tween == null ? false : true; }
		}
		#endregion プロパティ.

		public override void Setup( UserCardData userCardData )
		{
			base.Setup( userCardData );

			int next   = userCardData.GetNextLimitBreakExp();
			// Example: with 5 needed for the next step and a limit_exp of 3, the text shows 2 and
			// the part stays visible.
			int value  = next - userCardData.limit_exp;
			m_gaugeText.text = string.Format("あと{0}枚", value );

			base.gameObject.SetActive( 0 < value );

		}
	}
}
