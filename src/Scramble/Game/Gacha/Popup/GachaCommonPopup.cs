/*
 * Builds the confirmation popup shown before one gacha roll. Setup first hides every count row and
 * button. It then fills the remaining-roll row and picks one payment path: item ticket, monthly
 * pass or stones. Each path writes the message, shows its before/after count row and re-enables
 * only the buttons it needs. The callbacks Setup stores are fired by the button handlers wired in
 * Awake. Each handler nulls the callbacks it fires, so a second click is ignored until Setup runs
 * again.
 */
namespace Scramble.Game.Gacha.Popup
{
	using UnityEngine;
	using UnityEngine.UI;
	using System;
	using Common;
	using Common.Card.Parts;
	using Master;
	using Norberex.BaseSystem.Scene;

	public class GachaCommonPopup : MonoBehaviour
	{
		[SerializeField]
		private MenuParts_ButtonSwitch m_cancelBtn;
		[SerializeField]
		private MenuParts_ButtonSwitch m_shopBtn;
		[SerializeField]
		private MenuParts_ButtonSwitch m_rollBtn;
		[SerializeField]
		private Text m_text;
		[SerializeField]
		private CountObjct m_stone;
		[SerializeField]
		private CountObjct m_payStone;
		[SerializeField]
		private CountObjct m_passport;
		[SerializeField]
		private CountObjct m_passportPeriod;
		[SerializeField]
		private CountObjct m_ticket;
		[SerializeField]
		private CountObjct m_limit;
		[SerializeField]
		private CountObjct m_shop;
		[SerializeField]
		private CountObjct m_payShop;

		[SerializeField]
		private string m_stoneStr = "皇石{0}個でガチャを引きますか？";
		[SerializeField]
		private string m_payStoneStr = "有償皇石{0}個でガチャを引きますか？";
		[SerializeField]
		private string m_passportStr = "ガチャパスポートでガチャを引きますか？";
		[SerializeField]
		private string m_ticketStr = "{0}で\n{1}を引きますか？";
		[SerializeField]
		private string m_shopStr = "皇石が不足しています。\n皇石を購入しますか？";
		[SerializeField]
		private string m_payShopStr = "有償皇石が不足しています。\n有償皇石を購入しますか？";

		private Action m_rollCB;
		private Action m_cancelCB;

		/// <summary>
		/// One count row. m_countStr is a format whose {0} slot receives the value with grouped
		/// digits, so 1234 becomes "1,234" under a comma-grouping culture.
		/// </summary>
		[Serializable]
		private class CountObjct
		{
			[SerializeField]
			public GameObject m_obj;
			[SerializeField]
			public Text m_titleText;
			[SerializeField]
			public Text m_beforeText;
			[SerializeField]
			public Text m_afterText;

			[SerializeField]
			public string m_countStr;

			public bool isActive{ set{ m_obj.SetActive(value); } }
			public string title{ set{ m_titleText.text = value; } }
			/// <summary>
			/// Writes into m_beforeText, the same Text that before writes, so on one row the two
			/// setters overwrite each other.
			/// </summary>
			public string period{ set{ m_beforeText.text = value; } }
			public int before{ set{ m_beforeText.text = string.Format(m_countStr, string.Format("{0:#,0}", value)); } }
			public int after{ set{ m_afterText.text = string.Format(m_countStr, string.Format("{0:#,0}", value)); } }
		}

		public void Setup(int gachaId, int detailId, Action rollCB, Action cancelCB)
		{
			m_rollCB = rollCB;
			m_cancelCB = cancelCB;

			// Rows and buttons are reset on every Setup because the same popup instance is reused
			// between rolls.
			m_stone.isActive = false;
			m_payStone.isActive = false;
			m_passport.isActive = false;
			m_passportPeriod.isActive = false;
			m_ticket.isActive = false;
			m_limit.isActive = false;
			m_shop.isActive = false;
			m_payShop.isActive = false;

			m_cancelBtn.gameObject.SetActive(false);
			m_rollBtn.gameObject.SetActive(false);
			m_shopBtn.gameObject.SetActive(false);

			GachaDetailData gachaDetailData = GachaMasterData.GetDetailWithId(gachaId, detailId);
			GachaMonthlyPassData gachaMonthlyPassData = GachaMonthlyPassData.GetAllWithId(gachaId, detailId);
			// A pass is offered only for a single-roll detail with uses left and available today.
			// A detail with roll_count 10 goes to stones even when a pass exists.
			bool isPassport = (gachaDetailData.roll_count == 1 && gachaMonthlyPassData != null && gachaMonthlyPassData.ramain_count != 0 && gachaMonthlyPassData.is_today_available);

			// Runs before the payment branch so that SetShop, reached through SetStone, can hide
			// the limit row again.
			SetLimit(gachaId, detailId);

			// Item currency wins over the pass: a ticket-priced detail never offers the pass.
			if(gachaDetailData.currency_type_enum == GachaDetailData.eCurrencyType.Item)
			{
				SetTicket(gachaId, gachaDetailData.currency_item_id);
			}
			else if(isPassport)
			{
				SetPassport(gachaId, detailId);
			}
			else
			{
				SetStone(gachaId, detailId);
			}
		}

		private void SetStone(int gachaId, int gachaDetailId)
		{
			GachaDetailData gachaDetailData = GachaMasterData.GetDetailWithId(gachaId, gachaDetailId);
			UserData userData = UserData.GetData();
			bool isPayStone = gachaDetailData.currency_type_enum == GachaDetailData.eCurrencyType.PayStone;
			// Paid-stone gachas count only paid stones; every other currency type counts
			// vermillion_stone.
			int haveStone = isPayStone ? userData.pay_vermillion_stone : userData.vermillion_stone;
			int needStone = gachaDetailData.cost;

			// With 250 held and 300 needed, the shop prompt shows 250. With 500 held, the row
			// shows 500 before and 200 after.
			if(haveStone < needStone)
			{
				SetShop(haveStone, isPayStone);
				return;
			}

			string needStoneStr = string.Format("{0:#,0}", needStone);
			string str = isPayStone ? m_payStoneStr : m_stoneStr;
			m_text.text = string.Format(str, needStoneStr);
			CountObjct countObjct = isPayStone ? m_payStone : m_stone;
			countObjct.isActive = true;
			countObjct.before = haveStone;
			countObjct.after = haveStone - needStone;

			m_cancelBtn.gameObject.SetActive(true);
			m_rollBtn.gameObject.SetActive(true);
		}

		private void SetPassport(int gachaId, int detailId)
		{
			GachaMonthlyPassData gachaMonthlyPassData = GachaMonthlyPassData.GetAllWithId(gachaId, detailId);

			// Repeats the availability test from Setup, apart from roll_count, and falls back to
			// stone pricing when it fails.
			if(gachaMonthlyPassData == null || gachaMonthlyPassData.ramain_count == 0 || !gachaMonthlyPassData.is_today_available)
			{
				SetStone(gachaId, detailId);
				return;
			}

			m_text.text = m_passportStr;
			// Remaining pass time is the expiry minus the last connection time, formatted by
			// ScrambleTimeManager.GetTime.
			string timeStr = ScrambleTimeManager.GetTime(gachaMonthlyPassData.pass_expire_date - gachaMonthlyPassData.last_connection_time);

			m_passport.isActive = true;
			m_passport.before = gachaMonthlyPassData.ramain_count;
			// One pass use is consumed per roll.
			m_passport.after = gachaMonthlyPassData.ramain_count - 1;

			m_passportPeriod.isActive = true;
			m_passportPeriod.period = timeStr;

			m_cancelBtn.gameObject.SetActive(true);
			m_rollBtn.gameObject.SetActive(true);
		}

		private void SetTicket(int gachaId, int ticketId)
		{
			GachaMasterData gachaMasterData = GachaMasterData.GetWithId(gachaId);
			GachaTicketData gachaTicketData = GachaTicketData.GetWithItemId(ticketId);
			// The item name comes from the ticket record's item_id. It fills both the message and
			// the row title.
			ItemMasterData itemMasterData = ItemMasterData.GetMaster(gachaTicketData.item_id);

			m_text.text = string.Format(m_ticketStr, itemMasterData.name, gachaMasterData.name);

			m_ticket.isActive = true;
			m_ticket.title = itemMasterData.name;
			m_ticket.before = gachaTicketData.quantity;
			m_ticket.after = gachaTicketData.quantity - 1;

			m_cancelBtn.gameObject.SetActive(true);
			m_rollBtn.gameObject.SetActive(true);
		}

		private void SetLimit(int gachaId, int gachaDetailId)
		{
			GachaDetailData data = GachaMasterData.GetDetailWithId(gachaId, gachaDetailId);
			// A limit_count of zero or less means no cap, so the remaining-roll row stays hidden.
			if(data.limit_count <= 0) return;

			int count = data.remaining_count;
			m_limit.isActive = true;
			m_limit.before = count;
			m_limit.after = count - 1;
		}

		private void SetShop(int haveStone, bool payStone)
		{
			// No roll is offered here, so the remaining-roll row is hidden even if SetLimit showed
			// it.
			m_limit.isActive = false;

			string str = payStone ? m_payShopStr : m_shopStr;
			m_text.text = str;

			m_cancelBtn.gameObject.SetActive(true);
			m_shopBtn.gameObject.SetActive(true);

			CountObjct countObjct = payStone ? m_payShop : m_shop;
			countObjct.isActive = true;
			// Only the held count is set; the after text keeps whatever it last held.
			countObjct.before = haveStone;
		}

		private void Awake()
		{
			// Listeners are wired once here, while Setup may run many times and only replaces the
			// stored callbacks.
			m_cancelBtn.SetOnListener(OnClickCancelBtn);
			m_rollBtn.SetOnListener(OnClickRollBtn);
			m_shopBtn.SetOnListener(OnClickShopBtn);
		}

		private void OnClickCancelBtn()
		{
			if(null != m_cancelCB)
			{
				m_cancelCB();
				m_cancelCB = null;
			}
		}

		private void OnClickRollBtn()
		{
			if(null != m_rollCB)
			{
				m_rollCB();
				m_rollCB = null;
				m_cancelCB = null;
			}
		}

		private void OnClickShopBtn()
		{
			// The shop button is gated on the cancel callback. It opens the stone dialog, then
			// runs that callback so the popup closes the same way as cancel.
			if(null != m_cancelCB)
			{
				Menu_Header.Instance.OpenStoneDialog();
				m_cancelCB();
				m_cancelCB = null;
				m_rollCB = null;
			}
		}
	}
}
