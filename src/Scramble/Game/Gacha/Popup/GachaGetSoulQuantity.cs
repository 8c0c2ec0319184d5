/*
 * Adds up the soul amount from every rolled card that shares one master id, shows the total and
 * hides the object when the total is zero.
 */
namespace Scramble.Game.Gacha.Popup
{
	using UnityEngine;
	using UnityEngine.UI;
	using Master;

	public class GachaGetSoulQuantity : MonoBehaviour
	{
		[SerializeField]
		private Text m_quantityText;
		[SerializeField]
		private YTween m_tween;

		/// <summary>
		/// The getter tests whether the YTween reference is a live Unity object, not whether it is
		/// enabled.
		/// </summary>
		public bool tween{ get{ return (bool)m_tween; } set{ m_tween.enabled = value; } }

		public void Setup(int masterId)
		{
			int quantity = 0;
			GachaCardData[] gachaCardData = GachaRollData.GetCardDataWithMasterId(masterId);

			foreach(GachaCardData data in gachaCardData)
			{
				quantity += data.card_overlap_result.soul;
			}

			m_quantityText.text = quantity.ToString();
			gameObject.SetActive(quantity != 0);
		}
	}
}
