/*
 * Shows the result of a single gacha roll: the first entry of GachaRollData's results becomes
 * icons under one anchor, the medal count and the again button are set, and tweens stay off until
 * SkipPerformance. Setup must run first, because DestroyObj creates the icon lists that every
 * other step uses. SkipPerformance, when skipping, reveals hidden top-rarity icons half a second
 * apart, enables tweens, and starts the title/icon dialog without waiting for it. Each button
 * callback fires at most once per Setup and clears the other.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Lib.Util;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Gacha.Popup
{
	public class GachaResultOnePopup : MonoBehaviour
	{
		[SerializeField] private Transform m_anchor;
		[SerializeField] private GameObject m_itemIconPrefab;
		[SerializeField] private Text m_medalText;
		[SerializeField] private MenuParts_ButtonSwitch m_closeBtn;
		[SerializeField] private MenuParts_ButtonSwitch m_againBtn;
		[SerializeField] int m_gachaMedalId = 5100;

		private System.Action m_againCB = null;
		private System.Action m_closeCB = null;
		private List<GachaItemIcon> m_cards = null;
		private List<GachaItemIcon> m_legendary = null;
		private bool m_isSkip = false;
		private bool m_isLegendary = false;
		private bool m_isLimitOver = false;
		private int m_ticketId = 0;

		public void Setup(int gachaId, int detailId, bool isSkip, System.Action againCB, System.Action closeCB)
		{
			m_isSkip = isSkip;
			m_againCB = againCB;
			m_closeCB = closeCB;

			// Only the first roll entry is read, and its result array is what becomes icons.
			var data = GachaRollData.GetDataAll()[0];
			// DestroyObj runs before SetCard because SetCard adds to the lists it creates.
			DestroyObj();
			SetCard(data.result);
			SetExtra();
			SetEnableTween(false);
			SetAgainBtn(gachaId, detailId);
		}

		public void UpdateCard()
		{
			if (m_cards == null) return;
			foreach (var card in m_cards)
			{
				card.SetMaterial();
			}
		}

		public IEnumerator SkipPerformance()
		{
			// m_legendary is empty unless Setup ran with isSkip; in that case this loop reveals
			// each hidden icon.
			if (m_isSkip && m_legendary.Count != 0)
			{
				foreach (var card in m_legendary)
				{
					card.gameObject.SetActive(false);
					// The flag is set while the object is inactive, so it is already true when the
					// object is re-enabled.
					card.activeAnim = true;
					card.gameObject.SetActive(true);
					yield return new WaitForSeconds(0.5f);
				}
			}
			SetEnableTween(true);
			StartCoroutine(ShowTitleIcon());
		}

		private IEnumerator ShowTitleIcon()
		{
			var datas = GachaRollData.GetAllCardData();
			var list = new List<Dialog_FirstGetTitleIcon.TitleIconData>();
			foreach (var item in datas)
			{
				// Cards with neither a title nor an icon id are ignored, and no dialog opens when
				// none remain.
				if (item.title_id == 0 && item.icon_id == 0) continue;
				var icon = new Dialog_FirstGetTitleIcon.TitleIconData();
				icon.title_id = item.title_id;
				icon.icon_id = item.icon_id;
				list.Add(icon);
			}
			if (list.Count == 0) yield break;

			bool isClose = false;
			var type = Dialog_FirstGetTitleIcon.eGetType.GET_CARD;
			ScrambleDialogUtil.ShowDialog_FirstGetTitleIcon(list.ToArray(), string.Empty, type, () => isClose = true);
			while (!isClose)
			{
				yield return null;
			}
		}

		private void SetCard(GachaCardData[] datas)
		{
			// Icons are made from what SammaryData returns, with one prefab instance per entry.
			datas = GachaCardData.SammaryData(datas);
			foreach (var item in datas)
			{
				var inObj = Instantiate(m_itemIconPrefab);
				var icon = inObj.GetComponent<GachaItemIcon>();
				icon.Setup(item);
				UGUIUtil.BindTransform(m_anchor, inObj.transform);
				m_cards.Add(icon);
				if (item.cardMasterData.rarity_enum == CardMasterData.eRarity.ULTIMATERARE)
				{
					m_isLegendary = true;
					if (m_isSkip)
					{
						// When skipping, top-rarity icons are hidden with alpha 0 until
						// SkipPerformance reveals them.
						icon.alpha = 0.0f;
						m_legendary.Add(icon);
					}
				}
			}
		}

		private void SetExtra()
		{
			int medal = 0;
			var gachaExtraData = GachaRollData.GetExtraData();
			if (gachaExtraData != null && gachaExtraData.Length != 0)
			{
				// No extra data, or no Item reward with the medal id, shows +0; e.g. a quantity of
				// 1500 is shown as +1,500 in a culture that uses commas.
				var dataJewelMedal = gachaExtraData.FirstOrDefault(item => item.type_enum == RewardMasterData.eRewardType.Item && item.master_id == m_gachaMedalId);
				medal = dataJewelMedal == null ? 0 : dataJewelMedal.quantity;
			}
			m_medalText.text = "+" + string.Format("{0:#,0}", medal);
		}

		private void SetEnableTween(bool isEnable)
		{
			foreach (var item in m_cards)
			{
				item.tween = isEnable;
			}
		}

		private void SetAgainBtn(int gachaId, int detailId)
		{
			var detail = GachaMasterData.GetDetailWithId(gachaId, detailId);
			m_isLimitOver = detail.isLimit;
			m_ticketId = detail.currency_item_id;

			// Id 0 means no ticket is needed; otherwise a missing ticket or the limit flag
			// switches the button off.
			bool isTicketNull = false;
			if (m_ticketId != 0)
			{
				var ticket = GachaTicketData.GetWithItemId(m_ticketId);
				isTicketNull = ticket == null;
			}

			m_againBtn.SwitchButton(!m_isLimitOver && !isTicketNull);
		}

		private void DestroyObj()
		{
			if (m_cards != null)
			{
				for (int i = 0; i < m_cards.Count; i++)
				{
					DestroyImmediate(m_cards[i].gameObject);
				}
			}

			m_cards = new List<GachaItemIcon>();
			m_legendary = new List<GachaItemIcon>();
		}

		private void Awake()
		{
			m_closeBtn.SetOnListener(OnClickCloseBtn);
			m_againBtn.SetOnListener(OnClickAgainBtn);
			// The off listener also leads to OnClickAgainBtn, so pressing the switched-off button
			// shows the alert that gives the reason.
			m_againBtn.SetOffListener(OnClickAgainBtn);
		}

		private void OnClickCloseBtn()
		{
			if (m_closeCB != null)
			{
				m_closeCB();
				// Both callbacks are cleared so neither can fire again after closing.
				m_closeCB = null;
				m_againCB = null;
			}
			if (m_isLegendary)
			{
				var list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.APIConfigResponseData);
				APIConfigResponseData configData = (list.First() as APIConfigResponseData);
				// The review dialog is considered only when the config allows it, and it is shown
				// only if the saved review data has no review yet.
				if (configData != null && configData.is_show_review)
				{
					m_isLegendary = false;
					StoreReviewData.LoadOrCreateDefault();
					if (!StoreReviewData.reviewData.isReview)
					{
						ScrambleDialogUtil.ShowDialog_StoreReview(configData);
					}
				}
			}
		}

		private void OnClickAgainBtn()
		{
			// Checked at click time: a missing ticket alerts first, then the limit does, and
			// either one returns before the callback.
			if (m_ticketId != 0)
			{
				var ticket = GachaTicketData.GetWithItemId(m_ticketId);
				if (ticket == null)
				{
					var master = ItemMasterData.GetMaster(m_ticketId);
					AlertMessage.Instance.PlayAlert(master.name + "がありません。");
					return;
				}
			}
			if (m_isLimitOver)
			{
				AlertMessage.Instance.PlayAlert("このガチャを利用する回数制限を超えています。");
				return;
			}
			if (m_againCB != null)
			{
				m_againCB();
				m_againCB = null;
				m_closeCB = null;
			}

		}
	}
}
