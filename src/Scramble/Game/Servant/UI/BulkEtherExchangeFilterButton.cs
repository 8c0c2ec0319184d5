/*
 * A toggle that filters the bulk ether exchange list by one rarity. Each click flips the switch
 * and reports the rarity and its new state to the callback given in Setup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Scramble.Game.Common;
using Scramble.Game.Master;
using System;

namespace Scramble.Game.Servant.UI
{
	/// <summary>
	/// 括りエーテル変換のフィルターボタン
	/// </summary>
	public class BulkEtherExchangeFilterButton : MonoBehaviour
	{
		// inspector
		[SerializeField]
		private CardMasterData.eRarity m_filterType;
		[SerializeField]
		private MenuParts_ButtonSwitch m_switchButton;
		[SerializeField]
		private Text[] m_texts;

		/// <summary>
		/// Supplied by Setup; OnClick calls it without a null check, so Setup must run before the
		/// first click.
		/// </summary>
		private Action<CardMasterData.eRarity,bool> m_onClick;

		private void Awake() {
			SetText();

			// The on and off listeners both route to OnClick, which works out the new state
			// itself.
			m_switchButton.SetOnListener(() => OnClick());
			m_switchButton.SetOffListener(() => OnClick());
		}

		public void Setup(bool isOn, Action<CardMasterData.eRarity,bool> onClick) {
			m_switchButton.SwitchButton(isOn);
			m_onClick = onClick;
		}

		private void OnClick() {
			// Flips the state first, so the callback gets the state after the click.
			m_switchButton.SwitchButton(!m_switchButton.IsActiveButton);
			m_onClick(m_filterType, m_switchButton.IsActiveButton);
		}

		/// <summary>
		/// レアリティに応じて色のテキストが変わる
		/// </summary>
		private void SetText() {
			// Any rarity not listed below keeps its enum name as the label.
			var text = m_filterType.ToString();
			switch (m_filterType) {
				case CardMasterData.eRarity.NORMAL:
					text = "Bronze";
					break;
				case CardMasterData.eRarity.RARE:
					text = "Silver";
					break;
				case CardMasterData.eRarity.SUPERRARE:
					text = "Gold";
					break;
				case CardMasterData.eRarity.ULTIMATERARE:
					text = "Legendary";
					break;
			}
			// Every text in m_texts gets the same label.
			foreach(var t in m_texts) {
				t.text = text;
			}
		}

		private class ButtonClickEvent : UnityEvent<CardMasterData.eRarity,bool> { }
	}
}
