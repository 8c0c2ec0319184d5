/*
 * Debug menu that lists scene names from the serialized array in a dropdown. The decide button
 * changes to the scene shown in the caption, then calls the Setup callback.
 */
namespace Scramble.Lib.DebugDisp
{
	using Norberex.BaseSystem.Scene;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuSceneChange : ScrambleDebugMenuBase
	{
		[SerializeField]
		private Dropdown	m_dropdown;

		[SerializeField]
		private string[]	m_sceneList;

		[SerializeField]
		private Button		m_decideBtn;

		public override void Setup(Action callback)
		{
			SetDropdown();
			m_decideBtn.onClick.AddListener(()=> {
				ChangeScene();
				callback();
			});
		}

		public override void ResetMenu()
		{
			m_dropdown.value = 0;
		}

		private void SetDropdown()
		{
			m_dropdown.ClearOptions();
			List<string>	nameList = new List<string>();
			// Options keep the array order, so ResetMenu's value 0 selects the first array entry.
			nameList.AddRange(m_sceneList);
			m_dropdown.AddOptions(nameList);
		}

		// scene名がdropdownの中身と一致してる前提の横着コード
		private void ChangeScene()
		{
			// Passing null sends no scene arguments.
			SceneChanger.Instance.Change(m_dropdown.captionText.text, null);
		}
	}
}
