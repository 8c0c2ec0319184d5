/*
 * Pops up next to a ticket in a list and offers one button for each gacha that accepts that
 * ticket, ordered by priority. Choosing a button hides the popup and passes the gacha id and the
 * detail id matched to the ticket to rollCB.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Gacha.Popup
{
	public class GachaTicketPopup : MonoBehaviour
	{
		[SerializeField] Button m_closeBtn = null;
		[SerializeField] MenuParts_ItemIcon m_itemIcon = null;
		[SerializeField] Btn[] m_btn = null;
		[SerializeField] GameObject m_upperBg = null;
		[SerializeField] GameObject m_lowerBg = null;
		[SerializeField] private Camera m_camera = null;
		[SerializeField] private RectTransform m_windowTr = null;

		public void Setup(int ticketId, Vector3 listPos, Action<int, int> rollCB)
		{
			var ticket = GachaTicketData.GetWithItemId(ticketId);
			SetItem(ticketId);
			SetPosition(listPos);
			var datas = ticket.card_gacha_datas.OrderBy(item => item.priority).ToArray();
			// m_btn needs at least as many entries as the ticket has gachas; buttons past that
			// count keep whatever setup they had before.
			for (int i = 0; i < datas.Length; i++)
			{
				m_btn[i].Setup(datas[i], ticketId, (gachaId, detailId) =>
				{
					gameObject.SetActive(false);
					rollCB(gachaId, detailId);
				});
			}
		}

		/// <summary>
		/// Write-only; it changes just the y of the window's anchored position and keeps its x.
		/// </summary>
		private float windowPosY
		{
			set
			{
				Vector2 pos = m_windowTr.anchoredPosition;
				pos.y = value;
				m_windowTr.anchoredPosition = pos;
			}
		}

		private void SetPosition(Vector3 listPos)
		{
			Vector3 p = Camera.main.WorldToViewportPoint(listPos);
			// Points at 40% of the viewport height or above use the upper background and move the
			// window 25 down; lower points use the lower background and move it 130 up, e.g. p.y
			// 0.3 gives the local y plus 130.
			var isUpper = 0.4f <= p.y;
			m_upperBg.SetActive(isUpper);
			m_lowerBg.SetActive(!isUpper);

			Vector3 vp = Camera.main.ViewportToScreenPoint(p);
			Vector2 pos = Vector2.zero;
			// The viewport and screen conversions use Camera.main, but the local point in this
			// RectTransform is found with m_camera.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), vp, m_camera, out pos);
			pos.y += isUpper ? -25 : 130;

			windowPosY = pos.y;
		}

		private void SetItem(int ticketId)
		{
			m_itemIcon.SetupIconWithItemId(ticketId, 0);
			m_itemIcon.QuantityRender = false;
		}

		private void Awake()
		{
			m_closeBtn.onClick.AddListener(() => 
			{
				gameObject.SetActive(false);
			});
		}

		[Serializable]
		class Btn
		{
			[SerializeField] MenuParts_ButtonSwitch m_btn = null;
			[SerializeField] Text m_onText = null;
			[SerializeField] Text m_offText = null;

			public void Setup(GachaMasterData data, int ticketId, Action<int, int> rollCB)
			{
				var detailData = GachaMasterData.GetDetailWithTicketId(data.id, ticketId);
				// Only an on listener is registered, and the button state follows
				// is_open_with_battle_rank.
				m_btn.SetOnListener(() => 
				{
					rollCB(data.id, detailData.id);
				});
				m_btn.SwitchButton(data.is_open_with_battle_rank);
				// Both labels show the gacha name with the literal substring from the Replace call
				// removed.
				m_onText.text = data.name.Replace("ガチャ", string.Empty);
				m_offText.text = data.name.Replace("ガチャ", string.Empty);
			}
		}
	}
}
