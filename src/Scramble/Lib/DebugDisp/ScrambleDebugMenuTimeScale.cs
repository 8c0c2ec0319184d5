/*
 * Debug menu that sets Unity's Time.timeScale from a typed number, then calls the Setup callback.
 * For example, 0.5 runs time at half speed.
 */
namespace Scramble.Lib.DebugDisp
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuTimeScale : ScrambleDebugMenuBase
	{
		[SerializeField]
		private InputField		m_inputField;

		[SerializeField]
		private Button			m_decideBtn;

		public override void Setup(Action callback)
		{
			m_decideBtn.onClick.AddListener(()=> {
				SetTimeScale();
				callback();
			});
		}

		public override void ResetMenu()
		{
			m_inputField.text = string.Empty;
		}

		private void SetTimeScale()
		{
			// float.Parse throws on an empty or non-numeric field, so the callback is not reached
			// then.
			Time.timeScale = float.Parse(m_inputField.text);
		}
	}
}
