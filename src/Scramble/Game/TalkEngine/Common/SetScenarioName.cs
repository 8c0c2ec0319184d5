/*
 * Scene component that remembers a scenario name in PlayerPrefs and boots into it. Start loads the
 * saved name, or "scenario_1_1", into the input field and saves it back. GoBootScene then loads
 * the "Root" scene additively, waits until its Main object exists, sets the boot scene to
 * "Scenario" and deactivates this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Scramble.Game.TalkEngine.Common;
using UnityEngine.SceneManagement;

namespace Scramble.Game.TalkEngine.Common
{
	public class SetScenarioName : MonoBehaviour
	{
		public static readonly string prefsKey = "scenarioName";

		[SerializeField] UnityEngine.UI.InputField m_inputField;

		void Awake()
		{
			// Hides the loading screen if one is present.
			if (Menu_NowLoading.Instance != null) {
				Menu_NowLoading.Instance.Deactive(true);
			}
		}

		void Start()
		{
			string scenarioName = PlayerPrefs.GetString (prefsKey, "scenario_1_1");
			m_inputField.text = scenarioName;
			SetPlayerPrefs (scenarioName);
		}

		public void SetPlayerPrefs(string value)
		{
			// Empty or null input is ignored, so the previously saved name is kept.
			if (string.IsNullOrEmpty (value)) {
				return;
			}
			PlayerPrefs.SetString (prefsKey, value);
		}

		public void GoBootScene()
		{
			StartCoroutine (LoadScene ());
		}

		IEnumerator LoadScene()
		{
			SceneManager.LoadScene ("Root", LoadSceneMode.Additive);
			Main main = null;
			// SceneManager.LoadScene finishes on a later frame, so the loop checks for Main once
			// per frame until it appears.
			while(main == null) {
				main = UnityEngine.Object.FindObjectOfType<Main>();
				yield return null;
			}
			main.SetBootScene ("Scenario");
			gameObject.SetActive (false);
		}
	}
}
