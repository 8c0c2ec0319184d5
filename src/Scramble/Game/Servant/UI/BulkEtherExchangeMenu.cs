/*
 * Drives the bulk ether exchange screen, in which the user picks souls to turn into ether. The
 * soul plate reports each count change through OnChangeSoulCount, which keeps m_exchangeData keyed
 * by card id. UpdateView then sums the expected ether against the held amount and the "ether_max"
 * constant. The exchange button sends the id-to-count map to the API in a coroutine.
 * m_apiProcessing and m_raycastBlock keep close and exchange from running while a request is in
 * flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.AB;
using Norberex.UI;
using Scramble.Game.Common;
using Scramble.Game.Master;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

namespace Scramble.Game.Servant.UI
{
    /// <summary>
    /// 括りエーテル変換実行画面
    /// </summary>
	public class BulkEtherExchangeMenu : MonoBehaviour
	{
		/// <summary>
		/// One card's pending exchange: souls to convert and the ether they yield.
		/// </summary>
		public struct EtherExchangeData {
			public int cardId;
			public int exchangeNum;
			public int getEtherNum;
		}

		[SerializeField]
		private Button m_closeButton;
		[SerializeField]
		private MenuParts_ButtonSwitch m_exchangeSwitchButton;

		[SerializeField]
		private BulkEtherExchangeFilterButton[] m_filterButtons;
		[SerializeField]
		private Text m_getEtherNumTitleText;
		[SerializeField]
		private Text m_getEtherNumText;

		[SerializeField]
		private BulkEtherExchangeSoulPlate m_soulPlate;

		[SerializeField]
		private ScrollRect m_scrollRect;

		[SerializeField]
		private GameObject m_raycastBlock;

		private Action m_onClickClose;

		/// <summary>
		/// Recreated in each Setup and shared with the soul plate, which reads counts from it when
		/// it fills cells.
		/// </summary>
		private Dictionary<int, EtherExchangeData> m_exchangeData;

		/// <summary>
		/// 変換前のエーテル数
		/// </summary>
		private int m_haveEtherNum;

		private int m_etherMax;

		private bool m_apiProcessing;

		/// <summary>
		/// メニューを開く
		/// </summary>
		public void Setup(UserMaterialData[] materialData, Action onClose) {
		    m_apiProcessing = false;
		    m_raycastBlock.SetActive(false);

            m_haveEtherNum = UserData.GetData().ether;
            // Upper limit on held ether; both the exchange button state and the exchange check
            // compare against it.
            m_etherMax = ConstantMasterData.GetInt("ether_max");

            m_exchangeData = new Dictionary<int, EtherExchangeData>();

            m_soulPlate.Init(materialData, m_exchangeData, OnChangeSoulCount);

            m_exchangeSwitchButton.SwitchButton(false);
            m_exchangeSwitchButton.SetOnListener(() => OnClickExchange());

            m_onClickClose = onClose;
            // Removing before adding keeps a repeated Setup from attaching the handler twice.
            m_closeButton.onClick.RemoveListener(OnClickClose);
            m_closeButton.onClick.AddListener(OnClickClose);

            foreach(var b in m_filterButtons) {
                // Every filter starts on, matching the soul plate's Init, in which all rarities
                // start enabled.
                b.Setup(true, OnClickFilter);
            }

            m_scrollRect.verticalNormalizedPosition = 1f;

            UpdateView();
		}

		/// <summary>
		/// メニューを閉じる
		/// </summary>
		private void OnClickClose() {
		    if(m_apiProcessing) {
		        return;
		    }
		    m_raycastBlock.SetActive(true);
			// m_raycastBlock stays on after this, blocking further input until the owner tears the
			// menu down.
			m_onClickClose();
		}

		private void OnClickExchange() {
		    if (m_apiProcessing) {
		        return;
		    }

		    m_raycastBlock.SetActive(true);

			// 変換したエーテル数を計算
			var getEtherNum = 0;
			foreach(var d in m_exchangeData) {
				getEtherNum += d.Value.getEtherNum;
			}
			//変換後のエーテル数をチェック
			var afterEtherNum = m_haveEtherNum + getEtherNum;
			var exchangeCheck = afterEtherNum - m_etherMax;
			if(exchangeCheck > 0) {
				return;
			}

			StartCoroutine(ExchangeMaterial());
		}

		private void OnClickFilter(CardMasterData.eRarity type, bool isActive) {
			m_soulPlate.Filtering(type, isActive);

			m_scrollRect.verticalNormalizedPosition = 1f;
			// Filtering changes the item count, so the scroll content is marked for a layout
			// rebuild.
			LayoutRebuilder.MarkLayoutForRebuild(m_scrollRect.content);
		}

		/// <summary>
		/// 変換する魂の数を変える
		/// </summary>
		private int OnChangeSoulCount(int cardId, int exchangeNum, int getEtherNum) {
			var exchangeData = new EtherExchangeData();
			exchangeData.cardId = cardId;
			exchangeData.exchangeNum = exchangeNum;
			exchangeData.getEtherNum = getEtherNum;

			// An existing entry is removed once its count reaches zero or below. A new id is added
			// even with zero, which adds nothing to the sums.
			if(m_exchangeData.ContainsKey(cardId)) {
				if(exchangeNum <= 0) {
					m_exchangeData.Remove(cardId);
				}
				else {
					m_exchangeData[cardId] = exchangeData;
				}
			}
			else {
				m_exchangeData.Add(cardId,exchangeData);
			}

			// The preview total is returned so the soul plate can update every cell's buttons
			// against it.
			return UpdateView();
		}

		private int UpdateView() {
			// 変換したエーテルの計算
			var previewEtherNum = m_haveEtherNum;
			foreach(var d in m_exchangeData) {
				previewEtherNum += d.Value.getEtherNum;
			}

			m_getEtherNumText.text = previewEtherNum.ToString("#,0");
			// Yellow and the "after exchange" title mark a pending change; white shows the plain
			// held amount.
			m_getEtherNumText.color = (previewEtherNum != m_haveEtherNum) ? Color.yellow : Color.white;

			m_getEtherNumTitleText.text = (previewEtherNum != m_haveEtherNum) ? "エーテル変換後数" : "エーテル所持数";

			// Exchange is on only when something is pending and the result stays within the max;
			// for example, holding 900 with max 1000 and 100 pending gives exactly 1000, which is
			// allowed.
			m_exchangeSwitchButton.SwitchButton((previewEtherNum != m_haveEtherNum) && (previewEtherNum <= m_etherMax));

			return previewEtherNum;
		}

		private IEnumerator ExchangeMaterial() {
			// Set before the request so close and exchange clicks are ignored until it finishes.
			m_apiProcessing = true;
		    // The API gets card id to soul count only; the ether amounts are used just for the
		    // preview.
		    var exchangeData = m_exchangeData.ToDictionary(d => d.Key, d => d.Value.exchangeNum);
            yield return Apis.Api_BulkExchangeMaterial(exchangeData);
		    m_apiProcessing = false;
		    // Clears the flag first so OnClickClose gets past its guard and closes the menu.
		    OnClickClose();
		}
	}
}
