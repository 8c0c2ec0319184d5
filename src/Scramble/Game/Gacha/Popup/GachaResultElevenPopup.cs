/*
 * Shows the result of a multi-card gacha roll: cards from GachaRollData are sorted into four
 * rarity groups, each group fills its own anchor with icons, and a group's heading is hidden when
 * the group is empty. Setup must run before SkipPerformance, because DestroyObj creates the
 * m_cards and m_legendary lists that SetCard, SetEnableTween and SkipPerformance use. Icon tweens
 * stay off until SkipPerformance, which, when skipping, reveals hidden top-rarity icons one by one
 * before it enables tweens and shows a title/icon dialog. The again and close buttons each fire
 * their callback at most once per Setup, and each one clears the other.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Gacha.Popup
{
	public class GachaResultElevenPopup : MonoBehaviour
	{
		public UGUIScrollRect scrollRect => m_scrollRect;

		[SerializeField] private GameObject m_legendalyObj = null;
		[SerializeField] private GameObject m_goldRareObj = null;
		[SerializeField] private GameObject m_silverRareObj = null;
		[SerializeField] private GameObject m_bronzeRareObj = null;

		[SerializeField] private Transform m_legendalyAnchor = null;
		[SerializeField] private Transform m_goldRareAnchor = null;
		[SerializeField] private Transform m_silverRareAnchor = null;
		[SerializeField] private Transform m_bronzeRareAnchor = null;

		[SerializeField] private GameObject m_itemIconPrefab = null;
		[SerializeField] private Text m_medalText = null;
		[SerializeField] private MenuParts_ButtonSwitch m_closeBtn = null;
		[SerializeField] private MenuParts_ButtonSwitch m_againBtn = null;
		[SerializeField] private UGUIScrollRect m_scrollRect = null;

		/// <summary>
		/// Master id of the Item reward whose quantity is shown in m_medalText; it can be changed
		/// in the inspector.
		/// </summary>
		[SerializeField] int m_gachaMedalId = 5100;

		private System.Action m_againCB = null;
		private System.Action m_closeCB = null;
		private List<GachaItemIcon> m_cards = null;

		private List<GachaCardData> m_bronzeRareList = null;
		private List<GachaCardData> m_silverRareList = null;
		private List<GachaCardData> m_goldRareList = null;
		private List<GachaCardData> m_legendaryList = null;

		/// <summary>
		/// Top-rarity icons made invisible during Setup when skipping; SkipPerformance reveals them
		/// in this order.
		/// </summary>
		private List<GachaItemIcon> m_legendary = null;
		private bool m_isSkip = false;
		/// <summary>
		/// Set when any shown card is top rarity; it lets the close button offer the store review
		/// dialog.
		/// </summary>
		private bool m_isLegendary = false;
		private bool m_isLimitOver = false;
		private int m_ticketId = 0;

		public void Setup(int gachaId, int detailId, bool isSkip, System.Action againCB, System.Action closeCB)
		{
			m_isSkip = isSkip;
			m_againCB = againCB;
			m_closeCB = closeCB;

			// Order matters: the lists are refilled from the roll data, old icons are destroyed
			// and fresh lists created, and icons are then built from bronze to legendary, which is
			// also their order in m_cards.
			GetDataEveryRarity();

			DestroyObj();
			SetCard(m_bronzeRareList, m_bronzeRareAnchor, m_bronzeRareObj);
			SetCard(m_silverRareList, m_silverRareAnchor, m_silverRareObj);
			SetCard(m_goldRareList, m_goldRareAnchor, m_goldRareObj);
			SetCard(m_legendaryList, m_legendalyAnchor, m_legendalyObj);

			SetEnableTween(false);
			SetExtra();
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
			// m_legendary has entries only when Setup ran with isSkip, so without skipping this
			// goes straight to enabling tweens.
			if (m_isSkip && m_legendary.Count != 0)
			{
				foreach (var card in m_legendary)
				{
					card.gameObject.SetActive(false);
					// activeAnim is set while the object is inactive, so it is already true when
					// the object becomes active again; each reveal then waits half a second before
					// the next one.
					card.activeAnim = true;
					card.gameObject.SetActive(true);
					yield return new WaitForSeconds(0.5f);
				}		
			}
			SetEnableTween(true);
			// Started as its own coroutine, so SkipPerformance ends without waiting for the dialog
			// to close.
			StartCoroutine(ShowTitleIcon());
		}

		private IEnumerator ShowTitleIcon()
		{
			var datas = GachaRollData.GetAllCardData();
			var list = new List<Dialog_FirstGetTitleIcon.TitleIconData>();
			foreach (var item in datas)
			{
				// Only cards that carry a title or an icon id count; if none do, no dialog is
				// shown.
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
			// The dialog's close callback flips the captured flag, and this loop checks it once
			// per frame.
			while (!isClose)
			{
				yield return null;
			}
		}

		private void SetCard(List<GachaCardData> dataList, Transform anchor, GameObject title)
		{
			title.SetActive(dataList.Count != 0);
			if (dataList.Count == 0) return;

			// Icons come from what SammaryData returns for the group, not from the raw list, with
			// one prefab instance per entry bound under the group's anchor.
			var datas = GachaCardData.SammaryData(dataList.ToArray());
			foreach (var item in datas)
			{
				var inObj = Instantiate(m_itemIconPrefab);
				var icon = inObj.GetComponent<GachaItemIcon>();
				icon.Setup(item);

				UGUIUtil.BindTransform(anchor, inObj.transform);
				m_cards.Add(icon);
				// Icons are hidden with alpha 0 only when skipping, so the normal performance
				// shows top-rarity icons right away.
				if (item.cardMasterData.rarity_enum == CardMasterData.eRarity.ULTIMATERARE)
				{
					m_isLegendary = true;
					if (m_isSkip)
					{
						icon.alpha = 0.0f;
						m_legendary.Add(icon);
					}
				}
			}
		}

		private void GetDataEveryRarity()
		{
			m_bronzeRareList = new List<GachaCardData>();
			m_silverRareList = new List<GachaCardData>();
			m_goldRareList = new List<GachaCardData>();
			m_legendaryList = new List<GachaCardData>();

			var datas = GachaRollData.GetAllCardData();
			foreach (var data in datas)
			{
				var card = CardMasterData.GetMaster(data.master_id);
				// Cards whose rarity matches none of the four cases are dropped and get no icon.
				switch (card.rarity_enum)
				{
					case CardMasterData.eRarity.NORMAL:
						m_bronzeRareList.Add(data);
						break;
					case CardMasterData.eRarity.RARE:
						m_silverRareList.Add(data);
						break;
					case CardMasterData.eRarity.SUPERRARE:
						m_goldRareList.Add(data);
						break;
					case CardMasterData.eRarity.ULTIMATERARE:
						m_legendaryList.Add(data);
						break;
					default:
						break;
				}
			}
		}

		private void SetExtra()
		{
			int medal = 0;
			var gachaExtraData = GachaRollData.GetExtraData();
			if (gachaExtraData != null && gachaExtraData.Length != 0)
			{
				// Takes the first Item reward that matches the medal id; no extra data or no match
				// shows +0. The count is formatted with group separators, e.g. 12345 gives +12,345
				// in a culture that uses commas.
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

		private void SetAgainBtn(int gachaId, int gachaDetailId)
		{
			var detail = GachaMasterData.GetDetailWithId(gachaId, gachaDetailId);
			m_isLimitOver = detail.isLimit;
			m_ticketId = detail.currency_item_id;

			bool isTicketNull = false;
			// A currency item id of 0 needs no ticket; otherwise the button is switched off when
			// the player holds no such ticket. The limit flag also switches it off.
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

			// New lists are made every time, so icons from an earlier Setup are never touched
			// again after they are destroyed here.
			m_cards = new List<GachaItemIcon>();
			m_legendary = new List<GachaItemIcon>();
		}

		private void Awake()
		{
			m_closeBtn.SetOnListener(OnClickCloseBtn);
			m_againBtn.SetOnListener(OnClickAgainBtn);
			// Both the on and off listeners lead here, so pressing the switched-off button still
			// reaches the checks that explain why it is off.
			m_againBtn.SetOffListener(OnClickAgainBtn);
		}

		private void OnClickCloseBtn()
		{
			if (m_closeCB != null)
			{
				m_closeCB();
				// Clearing both callbacks makes close and again mutually exclusive and stops
				// repeated clicks from firing them again.
				m_closeCB = null;
				m_againCB = null;
			}
			if (m_isLegendary)
			{
				var list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.APIConfigResponseData);
				APIConfigResponseData configData = (list.First() as APIConfigResponseData);
				if (configData != null && configData.is_show_review)
				{
					// The flag is cleared only when the server config allows reviews, and the
					// dialog is shown only if the stored review data says no review has been made.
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
			// Ticket availability is checked again at click time, before the limit; either failure
			// shows an alert and returns without firing the callback.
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
