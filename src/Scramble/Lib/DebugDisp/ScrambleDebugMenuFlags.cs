/*
 * Debug menu that picks one of the first two eDebugFlags values from a dropdown and toggles it
 * through ScrambleDebugManager. It then shows the flag's current true/false state and its
 * description. Setup must run first, because it fills the dropdown and wires the button.
 */
namespace Scramble.Lib.DebugDisp
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuFlags : ScrambleDebugMenuBase
	{
		[SerializeField]
		private Dropdown	m_dropdown;

		[SerializeField]
		private Button	m_changeBtn;

		[SerializeField]
		private Text	m_btnText;

		[SerializeField]
		private Text	m_descriptonText;

		/// <summary>
		/// Descriptions are keyed by dropdown index, which is also the flag's enum value; an index
		/// with no entry shows empty text.
		/// </summary>
		readonly Dictionary<int, string>	FlagsDescripton = new Dictionary<int, string>() {
			{ 0, "強制お知らせを無効化します" },
			{ 1, "初回チュートリアルを何度でも再生します" },
		};

		Action	m_callback;

		public override void Setup(Action callback)
		{
			m_callback = callback;
			SetDropdown();
			m_changeBtn.onClick.AddListener(OnTapButton);
		}

		public override void ResetMenu()
		{
			m_dropdown.value = 0;
			OnValueChanged();
		}

		private void SetDropdown()
		{
			m_dropdown.ClearOptions();
			List<string>	nameList = new List<string>();
			// Only enum values 0 and 1 are listed, so dropdown index i maps straight to
			// (eDebugFlags)i in the casts below.
			for (int i = 0; i < 2; i++) {
				nameList.Add(Enum.GetName(typeof(eDebugFlags), i));
			}
			m_dropdown.AddOptions(nameList);
		}

		private void OnTapButton()
		{
			ScrambleDebugManager.SwitchDebugFlag((eDebugFlags)m_dropdown.value);
			OnValueChanged();
		}

		public void OnValueChanged()
		{
			m_btnText.text = ScrambleDebugManager.GetDebugFlag((eDebugFlags)m_dropdown.value) ? "true" : "false";

			string descriptonStr;
			m_descriptonText.text = FlagsDescripton.TryGetValue(m_dropdown.value, out descriptonStr) ? descriptonStr : string.Empty;
		}
	}
}
