/*
 * Wraps a room ID popup whose input-changed and decide-click events are exposed directly for
 * callers to subscribe to; Open and Close pass false to PopupRoot.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Scramble.Game.Common;

namespace Scramble.Game.Battle.Top
{
	/// <summary>
	/// ルームID入力ポップアップ
	/// </summary>
	public class InputRoomIdPopup : MonoBehaviour
	{
		[SerializeField]
		private Button m_cancelBtn;
		[SerializeField]
		private Button m_decideBtn;
		[SerializeField]
		private InputField m_inputField;
		[SerializeField]
		private PopupRoot m_popupRoot;

		public InputField.OnChangeEvent OnChangeText {
			get { return m_inputField.onValueChanged; }
		}

		public UnityEvent OnDecide {
			get { return m_decideBtn.onClick; }
		}

		public void Open () {
			m_popupRoot.Open ( false );
		}

		public void Close () {
			m_popupRoot.Close ( false );
		}
	}
}
