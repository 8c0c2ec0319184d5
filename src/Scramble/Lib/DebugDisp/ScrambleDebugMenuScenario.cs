/*
 * Debug menu that changes to the ScenarioUtage scene and then calls the Setup callback. It passes
 * the typed file name, plus "Title" under the key "scene". The field is passed as typed, even when
 * empty.
 */
namespace Scramble.Lib.DebugDisp
{
	using Norberex.BaseSystem.Scene;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuScenario : ScrambleDebugMenuBase
	{
		[SerializeField]
		private InputField		m_inputField;

		[SerializeField]
		private Button			m_decideBtn;

		public override void Setup(Action callback)
		{
			m_decideBtn.onClick.AddListener(()=> {
				PlayScenario();
				callback();
			});
		}

		public override void ResetMenu()
		{
			m_inputField.text = string.Empty;
		}

		private void PlayScenario()
		{
			var	sceneArg = new Dictionary<string, object>() {
				{ "scene", "Title" },
				{ "filename", m_inputField.text },
			};
			SceneChanger.Instance.Change("ScenarioUtage", sceneArg);
		}
	}
}
