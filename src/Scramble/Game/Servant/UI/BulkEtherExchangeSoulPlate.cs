/*
 * Fills the scrolling soul list for bulk ether exchange. Init sorts the materials, keeps a full
 * copy for filtering and resets all rarity filters to on. The loop scroll group calls OnChangeItem
 * to bind each recycled cell to a material and its pending count. When a cell changes a count,
 * OnChangeSoulCount passes it to the menu and pushes the returned ether total to every visible
 * cell so their buttons stay within the max.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Common.OutGame.PossessionCardListView;
using Scramble.Game.Master;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace Scramble.Game.Servant.UI
{
	public class BulkEtherExchangeSoulPlate : MonoBehaviour {

        [SerializeField]
		private RectTransform m_soulAnchor;

		[SerializeField]
        private LoopScrollGroup m_loopScrollGroup;

		/// <summary>
		/// Full sorted list; filtering always starts again from this, not from the filtered list.
		/// </summary>
		private UserMaterialData[] m_orignCardData;
		/// <summary>
		/// List that is shown now; cell indices from the scroll group index into it.
		/// </summary>
		private UserMaterialData[] m_userCardData;

		private Dictionary<int, BulkEtherExchangeMenu.EtherExchangeData> m_exchangeData;
		private Func<int,int,int,int> m_onChangeSoulCount;
		/// <summary>
		/// Latest preview ether total, given to cells as they bind so their increment limit is
		/// current.
		/// </summary>
		private int m_afterEtherNum;

		private Dictionary<CardMasterData.eRarity, bool> m_filterButtonState;

		private BulkEtherExchangeSoulView[] m_cacheSoulViewList;

		public void Init(UserMaterialData[] cardData,
						 Dictionary<int, BulkEtherExchangeMenu.EtherExchangeData> exchangeData,
						 Func<int,int,int,int> onChangeSoulCount)
		{
			m_afterEtherNum = UserData.GetData().ether;

			// nullは除外する
			m_orignCardData = cardData.Where(w => CardMasterData.GetMaster(w.card_id).id != 0)
				.OrderBy(o=>o.card_id)
				.OrderBy(o=>CardMasterData.GetMaster(o.card_id).rarity)
				.ToArray();

			m_userCardData = m_orignCardData.ToArray();

			m_exchangeData = exchangeData;
			m_onChangeSoulCount = onChangeSoulCount;

			m_filterButtonState = new Dictionary<CardMasterData.eRarity, bool>();
			m_filterButtonState.Add(CardMasterData.eRarity.NORMAL, true);
			m_filterButtonState.Add(CardMasterData.eRarity.RARE, true);
			m_filterButtonState.Add(CardMasterData.eRarity.SUPERRARE, true);
			m_filterButtonState.Add(CardMasterData.eRarity.ULTIMATERARE, true);

			// Clears earlier listeners so a repeated Init does not bind cells twice.
			m_loopScrollGroup.onChangeItem.RemoveAllListeners();
			m_loopScrollGroup.onChangeItem.AddListener(OnChangeItem);

			Setup(m_userCardData);
		}

		/// <summary>
		/// カードのセットアップ
		/// </summary>
		public void Setup(UserMaterialData[] cardData, int lineIndex = 0) {
			m_userCardData = cardData;
			SetupScroll(cardData);
			// Redraws the recycled cells from lineIndex; it defaults to the top.
			m_loopScrollGroup.ResetObject(lineIndex);
		}

		public void Filtering(CardMasterData.eRarity type, bool isActive) {
			if(m_filterButtonState.ContainsKey(type)){
				m_filterButtonState[type] = isActive;
			}
			else {
				m_filterButtonState.Add(type, isActive);
			}

			// Rebuilds the set of rarities that are on and filters the full list by it. Pending
			// counts in m_exchangeData stay the same for hidden cards.
			var filter = m_filterButtonState.Keys
            			.Where(w => m_filterButtonState[w] == true );

			var filterdCardData = m_orignCardData.Where(w => filter.Contains(w.rarity)).ToArray();	

			Setup(filterdCardData);
		}

		private void OnChangeSoulCount(int cardId, int exchangeNum, int getEtherNum) {
			m_afterEtherNum = m_onChangeSoulCount(cardId, exchangeNum, getEtherNum);

			if(m_cacheSoulViewList == null) {
				// Looked up once, on the first count change, from the scroll group's child
				// objects; later calls reuse the array.
				m_cacheSoulViewList = m_loopScrollGroup.childs.Select(s => s.GetComponent<BulkEtherExchangeSoulView>()).ToArray();
			}

			foreach(var c in m_cacheSoulViewList) {
				// Inactive cells have no bound material, so only active ones are updated.
				if(c.gameObject.activeSelf) {
					c.UpdateButtons(m_afterEtherNum);
				}
			}
		}

		private void SetupScroll(UserMaterialData[] cardData) {
		    float cellY = m_loopScrollGroup.cellSize.y + m_loopScrollGroup.spacing.y;
			// Rounds the row count up. With 4 per row, 10 items give 10 / 4 = 2 rows, remainder 2,
			// so 3 rows of cellSize.y + spacing.y.
			var lines = cardData.Length / (int)m_loopScrollGroup.maxCount.x;
			var listLength = (0 < cardData.Length % (int)m_loopScrollGroup.maxCount.x) ? lines + 1 : lines;

			m_soulAnchor.sizeDelta = new Vector2(m_soulAnchor.sizeDelta.x, cellY * listLength );
		}

		private void OnChangeItem(int index, RectTransform rectTransform) {
		    if (m_userCardData == null)
		    {
		        return;
		    }

		    var go = rectTransform.gameObject;
		    // Cells past the end of the list are hidden; SetActive is only called when the state
		    // actually changes.
		    if (go.activeSelf != (index < m_userCardData.Length))
		    {
		        go.SetActive(index < m_userCardData.Length);
		    }

		    if (m_userCardData.Length <= index)
		    {
		        return;
		    }

        	var cell = rectTransform.GetComponent<BulkEtherExchangeSoulView>();
			var userdata = m_userCardData[index];
			var masterData = CardMasterData.GetMaster(userdata.card_id);

			if(masterData.id != 0) {
				// Restores the pending count for this card so a recycled cell shows the earlier
				// choice.
				var exchangeSoulNum = m_exchangeData.ContainsKey(userdata.card_id) ? m_exchangeData[userdata.card_id].exchangeNum : 0;
				cell.Setup(userdata, exchangeSoulNum, m_afterEtherNum, OnChangeSoulCount);
			}
			else {
			    go.SetActive(false);
			}
		}
	}
}
