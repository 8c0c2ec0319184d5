/*
 * Coordinates the gacha popups: the confirm popup, the ticket popup and the one- and eleven-card
 * result popups. Setup_Base waits until the confirm and result popups are all inactive, then shows
 * the requested popup, starts its open animation and freezes banner scrolling. SetBtnCallback
 * closes a popup, unfreezes the banners and runs the caller's action. The close-complete callbacks
 * set in Awake deactivate the popup object, and that releases any waiting Setup_Base. The result
 * flows wait one second, fade the mask, open the popup, then report soul overflow.
 */
namespace Scramble.Game.Gacha.Popup
{
	using UnityEngine;
	using System;
	using System.Collections;
	using CommonLib.UI.UGUILibrary;
	using Master;
	using Gacha.Top;
	using Gacha.Performance;
	using Norberex.BaseSystem.Scene;
	using System.Collections.Generic;

	public class GachaPopup : MonoBehaviour
	{
		[SerializeField]
		private GachaCommonPopup m_commonPopup;
		[SerializeField]
		private PopupAnim m_commonPopupAnim;
		[SerializeField]
		private GachaTicketPopup m_ticketPopup;
		[SerializeField]
		private GachaResultOnePopup m_resultOnePopup;
		[SerializeField]
		private PopupAnim m_resultOnePopupAnim;
		[SerializeField]
		private GachaResultElevenPopup m_resultElevenPopup;
		[SerializeField]
		private PopupAnim m_resultElevenPopupAnim;
		[SerializeField]
		private GachaServantDetailPopup m_servantDetailPopup;
		[SerializeField]
		private GachaCategoryBanner m_eventBanner;
		[SerializeField]
		private GachaCategoryBanner m_premiumBanner;
		[SerializeField]
		private GachaMask m_mask;

		public IEnumerator Setup_CommonPopup(int gachaId, int detailId, Action rollCB)
		{
			// A missing ticket is checked before the roll limit. Either case shows an alert
			// instead of a popup.
			if(IsTicketNothing(gachaId, detailId))
			{
				SetupTicketNothingPopup(GachaMasterData.GetDetailWithId(gachaId, detailId).currency_item_id);
				yield break;
			}

			if(IsLimitOver(gachaId, detailId))
			{
				SetupLimitOverPopup();
				yield break;
			}

			yield return Setup_Base(m_commonPopup.gameObject, m_commonPopupAnim);
			// Roll closes the popup and then runs rollCB; cancel only closes it.
			m_commonPopup.Setup(gachaId, detailId, () => SetBtnCallback(m_commonPopupAnim, rollCB), () => SetBtnCallback(m_commonPopupAnim));
		}

		public IEnumerator Setup_TicketPopup(int ticketId, Vector3 listPos, Action<int, int> rollCB)
		{
			m_ticketPopup.Setup(ticketId, listPos, rollCB);
			// The ticket popup is filled before it is shown. It has no animation and is not in
			// Setup_Base's wait test, so it never blocks other popups.
			yield return Setup_Base(m_ticketPopup.gameObject, null);
		}

		public IEnumerator Setup_ResultOnePopup(int gachaId, int detailId, bool isSkip, Action againCB)
		{
			// If every detail of this gacha is capped, closing the result reloads the gacha scene
			// through EntryPoint.
			bool isNothingGacha = IsNothingGacha(gachaId);
			m_resultOnePopup.Setup(gachaId, detailId, isSkip, () => SetBtnCallback(m_resultOnePopupAnim, againCB), () => SetBtnCallback(m_resultOnePopupAnim, () => { if(isNothingGacha)GachaReload(); } ));

			yield return new WaitForSeconds(1f);
			bool isOpen = false;
			// The open callback starts SkipPerformance and sets isOpen, which ends the polling
			// loop below.
			m_mask.FadeOut(() => { StartCoroutine(Setup_Base(m_resultOnePopup.gameObject, m_resultOnePopupAnim, () => { StartCoroutine(m_resultOnePopup.SkipPerformance()); isOpen = true; } )); }, -1f);
			while(!isOpen){ yield return null; }

			SoulOverflowData overflow = SoulOverflowData.GetData();
			if(overflow != null && overflow.isExchange)
			{
				ScrambleDialogUtil.ShowDialog_SoulLimitEtherChange(overflow);
			}
		}

		public IEnumerator Setup_ResultElevenPopup(int gachaId, int detailId, bool isSkip, Action againCB)
		{
			bool isNothingGacha = IsNothingGacha(gachaId);
			m_resultElevenPopup.Setup(gachaId, detailId, isSkip, () => SetBtnCallback(m_resultElevenPopupAnim, againCB), () => SetBtnCallback(m_resultElevenPopupAnim, () => { if(isNothingGacha) GachaReload(); } ));

			yield return new WaitForSeconds(1f);
			bool isOpen = false;
			m_mask.FadeOut(() => { StartCoroutine(Setup_Base(m_resultElevenPopup.gameObject, m_resultElevenPopupAnim, () => { StartCoroutine(m_resultElevenPopup.SkipPerformance()); isOpen = true; } )); }, -1f);
			// Pins the list to its top each frame until the popup reports open.
			while(!isOpen){ m_resultElevenPopup.scrollRect.verticalNormalizedPosition = 1f; yield return null; }

			SoulOverflowData overflow = SoulOverflowData.GetData();
			if(overflow != null && overflow.isExchange)
			{
				ScrambleDialogUtil.ShowDialog_SoulLimitEtherChange(overflow);
			}
		}

		private IEnumerator Setup_Base(GameObject popup, PopupAnim popupAnim, Action openCB = null)
		{
			// Because popups deactivate only when their close animation completes, a new popup
			// waits for the previous one to finish closing.
			while(m_commonPopup.gameObject.GetActive() || m_resultOnePopup.gameObject.GetActive() || m_resultElevenPopup.gameObject.GetActive())
			{
				yield return null;
			}

			m_mask.gameObject.SetActive(false);
			popup.SetActive(true);
			// With no animation, as for the ticket popup, the object is only activated.
			if(popupAnim != null) popupAnim.Open(() => { if(openCB != null) openCB(); } );
			m_eventBanner.SetEnableScroll(false);
			m_premiumBanner.SetEnableScroll(false);
		}

		private void Awake()
		{
			m_commonPopupAnim.OnCompleteCloseCallback = () => { m_commonPopup.gameObject.SetActive(false); };
			m_resultOnePopupAnim.OnCompleteCloseCallback = () => { m_resultOnePopup.gameObject.SetActive(false); };
			m_resultElevenPopupAnim.OnCompleteCloseCallback = () => { m_resultElevenPopup.gameObject.SetActive(false); };
		}

		private void SetBtnCallback(PopupAnim popupAnim, Action callback = null)
		{
			popupAnim.Close();
			m_eventBanner.SetEnableScroll(true);
			m_premiumBanner.SetEnableScroll(true);
			if(callback != null) callback();
		}

		private bool IsLimitOver(int gachaId, int detailId)
		{
			GachaDetailData gachaDetail = GachaMasterData.GetDetailWithId(gachaId, detailId);
			return gachaDetail.isLimit;
		}

		private void SetupLimitOverPopup()
		{
			AlertMessage.Instance.PlayAlert("このガチャを利用する回数制限を超えています。");
		}

		private bool IsTicketNothing(int gachaId, int detailId)
		{
			GachaDetailData gachaDetail = GachaMasterData.GetDetailWithId(gachaId, detailId);
			int ticketId = gachaDetail.currency_item_id;

			// A currency_item_id of 0 means the detail is not ticket-priced. A nonzero id with no
			// ticket record counts as holding none.
			if(ticketId != 0)
			{
				GachaTicketData tickets = GachaTicketData.GetWithItemId(ticketId);
				if(tickets == null) return true;
			}

			return false;
		}

		private void SetupTicketNothingPopup(int ticketId)
		{
			ItemMasterData item = ItemMasterData.GetMaster(ticketId);
			AlertMessage.Instance.PlayAlert(item.name + "がありません。");
		}

		private bool IsNothingGacha(int gachaId)
		{
			GachaMasterData gachaMaster = GachaMasterData.GetWithId(gachaId);
			GachaDetailData[] details = gachaMaster.card_gacha_details;

			// Returns false at the first uncapped detail. An empty detail array yields true.
			foreach(GachaDetailData data in details)
			{
				if(!data.isLimit)
				{
					return false;
				}
			}

			return true;
		}

		private void GachaReload()
		{
			var param = new Dictionary<string, object>();
			param.Add("nextScene", "Gacha");
			SceneChanger.Instance.Change("EntryPoint", param);
		}

		public void UpdateCard()
		{
			// Forwards only to result popups that are currently active.
			if(m_resultOnePopup.gameObject.GetActive())
			{
				m_resultOnePopup.UpdateCard();
			}

			if(m_resultElevenPopup.gameObject.GetActive())
			{
				m_resultElevenPopup.UpdateCard();
			}
		}
	}
}
