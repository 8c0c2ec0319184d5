/*
 * Shows one rolled card. Setup stores its master id and fills the icon, count and new marker.
 * SetMaterial adds the power-up, limit-break and soul displays only when the user already holds a
 * card with that id. The tween setter passes one flag to the limit-break, soul and new-marker
 * tweens, and OpenServantDetail opens the detail popup for the stored id.
 */
namespace Scramble.Game.Gacha.Popup
{
	using UnityEngine;
	using UnityEngine.UI;
	using Master;
	using Common.Card.Parts;

	public class GachaItemIcon : MonoBehaviour
	{
		[SerializeField]
		private MenuParts_ItemIcon m_item;
		[SerializeField]
		private Text m_countText;
		[SerializeField]
		private PowerUpGauge m_poewrUpGauge;
		[SerializeField]
		private LimitBreakGauge m_limitBreakGauge;
		[SerializeField]
		private GachaGetSoulQuantity m_getSoulQuantity;
		[SerializeField]
		private GameObject m_newObj;
		[SerializeField]
		private GameObject m_enablePowerUpObj;
		[SerializeField]
		private CanvasGroup m_canvasGroup;
		[SerializeField]
		private Animation m_anim;

		private int m_id;

		private bool limitBreakTween{ set{ m_limitBreakGauge.tween = value; } }
		private bool getSoulTween{ set{ m_getSoulQuantity.tween = value; } }
		private bool newTween{ set{ m_newObj.GetComponent<YTween>().enabled = value; } }

		public float alpha{ set{ m_canvasGroup.alpha = value; } }
		public bool activeAnim{ set{ m_anim.enabled = value; } }
		public bool tween{ set{ limitBreakTween = value; getSoulTween = value; newTween = value; } }

		public void Setup(GachaCardData data)
		{
			m_id = data.master_id;

			m_newObj.SetActive(data.is_new);
			m_item.SetupIconWithCardMasterId(data.master_id);
			m_countText.text = data.quantity.ToString();
			SetMaterial();
			alpha = 1f;
		}

		public void SetMaterial()
		{
			UserCardData userCardData = UserCardData.GetWithCardId(m_id);
			// A null record and a record with id 0 both count as not held, and the gauges are left
			// as they were.
			if(userCardData == null || userCardData.id == 0) return;

			m_poewrUpGauge.Setup(userCardData);
			m_limitBreakGauge.Setup(userCardData);
			m_getSoulQuantity.Setup(m_id);
			// The gauge and the power-up marker are shown exclusively: the marker appears when
			// power-up is enabled, the gauge otherwise.
			m_poewrUpGauge.gameObject.SetActive(!m_poewrUpGauge.enablePowerUp);
			m_enablePowerUpObj.SetActive(m_poewrUpGauge.enablePowerUp);
		}

		public void OpenServantDetail()
		{
			GachaServantDetailPopup.Instance.Setup(m_id, false);
		}
	}
}
