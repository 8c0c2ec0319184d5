/*
 * Wraps the bulk ether exchange menu in a popup. Open shows it and sets up the menu; Close closes
 * the popup and calls the owner's callback, whether the menu or the popup's own close event asked
 * for it.
 */
using UnityEngine;
using Scramble.Game.Common;
using System;
using Scramble.Game.Master;

namespace Scramble.Game.Servant.UI
{
	/// <summary>
	/// 括りエーテル変換のポップアップ
	/// </summary>
	public class BulkEtherExchangePopup : MonoBehaviour
	{
		[SerializeField]
		private BulkEtherExchangeMenu m_bulkEtherExchangeMenu;

		[SerializeField]
		private PopupRoot m_bulkEtherExchangePopup; 

		/// <summary>
		/// Set by Open; Close calls it without a null check.
		/// </summary>
		private Action m_onClose;

		private void Start() {
			m_bulkEtherExchangePopup.onClosed.AddListener(() => Close());
		}

		public void Open(UserMaterialData[] materialData, Action onClose) {
			gameObject.SetActive(true);

			m_onClose = onClose;
			// Opens the popup before the menu is set up, so both are active when Setup fills the
			// list.
			m_bulkEtherExchangePopup.Open(false);

			m_bulkEtherExchangeMenu.Setup(materialData, () => Close());
		}

		/// <summary>
		/// ポップアップを閉じたくて来ます
		/// </summary>
		public void Close() {
            m_bulkEtherExchangePopup.Close(false);
            m_onClose();
		}
	}
}
