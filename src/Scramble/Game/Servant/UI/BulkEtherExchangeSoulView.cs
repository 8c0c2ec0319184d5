/*
 * Shows one soul in the bulk exchange list with +/- long-press buttons for how many to convert.
 * Each change is clamped to the owned quantity and to the ether that still fits under "ether_max",
 * then reported as card id, soul count and ether (count times the rarity's rate). The list then
 * calls UpdateButtons with the new overall ether total, which sets the limits for the next press.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Norberex.UI;
using Scramble.Game.Common;
using System;

namespace Scramble.Game.Servant.UI
{
	/// <summary>
	/// 絡げエーテル変換:魂のビュー
	/// </summary>
	public class BulkEtherExchangeSoulView : MonoBehaviour
	{
		[Serializable]
		public struct RarePlateObject
		{
			public CardMasterData.eRarity rarity;
			public GameObject plateObject;
		}

		[SerializeField]
		private ScrambleImage m_servantImage;
		[SerializeField]
		private ScrambleImage m_servantImageGray;
		[SerializeField]
		private Text m_servantName;
		[SerializeField]
		private Text m_soulNumText;
		[SerializeField]
		private Text m_etherNumText;
		[SerializeField]
		private RarePlateObject[] m_rarePlates;

		[SerializeField]
		private LongPressButton m_incrementButton;
		[SerializeField]
		private LongPressButton m_decrementButton;

		private UserMaterialData	m_materialData;
		private CardMasterData	m_cardMasterData;
		/// <summary>
		/// Ether gained per soul, from the rarity's convert rate.
		/// </summary>
		private int m_exchangeRate;

		private int m_exchangeSoulNum;
		/// <summary>
		/// Overall preview ether total across all cards, set by UpdateButtons; the increment limit
		/// is measured against it.
		/// </summary>
		private int m_exchangeEtherNum;

		private int m_etherMax;

		private Action<int, int, int> m_onChangeSoulCount;

		public void Setup(UserMaterialData data, int exchangeNum, int afterEtherNum,Action<int, int, int> onChangeSoulCount) {

			m_materialData = data;
			m_cardMasterData = CardMasterData.GetMaster(data.card_id);
			m_onChangeSoulCount = onChangeSoulCount;

			m_exchangeRate = ExchangeMaterialTablesMasterData.GetRarityConvertRate(m_cardMasterData.rarity);
			m_etherMax = ConstantMasterData.GetInt("ether_max");

            var path = "singleassets/" + m_cardMasterData.thumbnail_image_path;
            var sprite = AssetManager.Instance.GetAssetSprite(path);
			m_servantImage.SetSprite(sprite);
            m_servantImageGray.SetSprite(sprite, null);

			var ownCard = UserCardData.GetWithCardId(data.card_id);
			// The grey image is shown when the user does not own a card with this id.
			m_servantImageGray.gameObject.SetActive((ownCard == null || ownCard.id == 0));

			m_servantName.text = m_cardMasterData.name;
			m_exchangeSoulNum = exchangeNum;

			// レアリティプレートの切り替え
			foreach(var rare in m_rarePlates) {
				// Enables only the plate whose rarity matches the card's rarity.
				rare.plateObject.SetActive(m_cardMasterData.rarity == (int)rare.rarity);
			}

			m_incrementButton.Setup(OnExchangeSoulIncrement);
			m_decrementButton.Setup(OnExchangeSoulDecrement);

			UpdateText();
			UpdateButtons(afterEtherNum);
		}

		public void UpdateButtons(int etherNum) {
			m_exchangeEtherNum = etherNum;
			// Increment is allowed only if one more soul still fits under the max, some souls are
			// owned and not all of them are picked yet.
			var incButtonActive = ((etherNum + m_exchangeRate) <= m_etherMax) && (m_materialData.quantity > 0) && (m_materialData.quantity != m_exchangeSoulNum);
			m_incrementButton.interactable = incButtonActive;
			m_decrementButton.interactable = m_exchangeSoulNum > 0;
		}

		private void OnExchangeSoulIncrement(int value) {
			// incの値が範囲外の場合
			var checkEtherNum = m_exchangeEtherNum + (value * m_exchangeRate);
			// Trims a press that would pass the max down to whole souls that still fit. With max
			// 1000, total 950, rate 20 and a press of 5, 950 + 100 > 1000, so value becomes 50 /
			// 20 = 2.
			if(checkEtherNum > m_etherMax) {
				var etherMax = m_etherMax - m_exchangeEtherNum;
				value = etherMax / m_exchangeRate;
			}

			m_exchangeSoulNum += value;
			// The owned quantity is a second cap, applied after the ether cap.
			if (m_exchangeSoulNum > m_materialData.quantity)
			{
				m_exchangeSoulNum = m_materialData.quantity;
			}
			// Reports the absolute count and its ether, not the change, so the menu simply
			// replaces this card's entry.
			m_onChangeSoulCount(m_materialData.card_id,m_exchangeSoulNum, m_exchangeSoulNum * m_exchangeRate);
			UpdateText();
		}

		private void OnExchangeSoulDecrement(int value) {
			m_exchangeSoulNum -= value;
			// Floors at zero; a count of zero makes the menu drop the entry.
			if (m_exchangeSoulNum <= 0)
			{
				m_exchangeSoulNum = 0;
			}
			m_onChangeSoulCount(m_materialData.card_id,m_exchangeSoulNum, m_exchangeSoulNum * m_exchangeRate);
			UpdateText();
		}

		private void UpdateText() {
			// 所持している魂テキスト更新
			var soulNum = m_materialData.quantity - m_exchangeSoulNum;
			m_soulNumText.text = soulNum.ToString("#,0");
			m_soulNumText.color = (soulNum != m_materialData.quantity) ? Color.red : Color.white;

			// 変換後のキャッシュ枚数
			var etherNum = m_exchangeSoulNum * m_exchangeRate; //変換前の魂数量が０である場合、０ｘ数＝０。
			m_etherNumText.text = etherNum.ToString("#,0");
			m_etherNumText.color = (etherNum != 0) ? Color.yellow : Color.white;
		}
	}
}
