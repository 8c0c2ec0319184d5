/*
 * Debug menu that plays sounds by category: BGM, voice or SE. Each DropdownMenu lists the names of
 * one SoundNameList enum and plays the chosen name's resource. Each InputFieldMenu looks up a
 * typed name in SoundPool under that category's group. Setup fills the dropdowns first, then wires
 * every button to PlayDropdown or PlayInputField. For BGM, both paths stop the "bgm" group before
 * playing. The menu callback is not used.
 */
namespace Scramble.Lib.DebugDisp
{
	using Norberex.BaseSystem.Sound;
	using Scramble.Game.Sound;
	using Scramble.Lib.Sound;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuSound : ScrambleDebugMenuBase
	{
		private enum eSoundCategory
		{
			BGM,
			VOICE,
			SE,
		}

		/// <summary>
		/// Serialized so that each entry's category, dropdown and button are set in the inspector;
		/// the array may hold any number of entries.
		/// </summary>
		[Serializable]
		private class DropdownMenu
		{
			[SerializeField]
			public eSoundCategory	category;
			[SerializeField]
			public Dropdown			dropdown;
			[SerializeField]
			public Button			playBtn;

			public void SetBtnCallback(Action<eSoundCategory, string> callback)
			{
				// The caption is read at click time, so the name of the option selected then is
				// passed on.
				playBtn.onClick.AddListener(()=> {
					callback(category, dropdown.captionText.text);
				});
			}
		}

		[Serializable]
		private class InputFieldMenu
		{
			[SerializeField]
			public eSoundCategory	category;
			[SerializeField]
			public InputField		inputField;
			[SerializeField]
			public Button			playBtn;

			public void SetBtnCallback(Action<eSoundCategory, string> callback)
			{
				// The field text is passed as typed, with no trimming or empty check.
				playBtn.onClick.AddListener(()=> {
					callback(category, inputField.text);
				});
			}
		}

		[SerializeField]
		private DropdownMenu[]		m_dropdownList;

		[SerializeField]
		private InputFieldMenu[]	m_inputFieldList;

		public override void Setup(Action callback)
		{
			SetDropdown();
			SetBtnCallback();
		}

		public override void ResetMenu()
		{
			for (int i = 0; i < m_dropdownList.Length; i++) {
				m_dropdownList[i].dropdown.value = 0;
			}
			for (int i = 0; i < m_inputFieldList.Length; i++) {
				m_inputFieldList[i].inputField.text = string.Empty;
			}
		}

		private void SetDropdown()
		{
			for (int i = 0; i < m_dropdownList.Length; i++) {
				m_dropdownList[i].dropdown.ClearOptions();

				string[]	nameList = null;
				// The options are the enum's member names, which PlayDropdown later turns back
				// into enum values with Enum.Parse.
				switch (m_dropdownList[i].category) {
					case eSoundCategory.BGM:
						nameList = Enum.GetNames(typeof(SoundNameList.BGM));
						break;
					case eSoundCategory.VOICE:
						nameList = Enum.GetNames(typeof(SoundNameList.VOICE));
						break;
					case eSoundCategory.SE:
						nameList = Enum.GetNames(typeof(SoundNameList.SE));
						break;
				}

				List<string>	dropNameList = new List<string>();
				dropNameList.AddRange(nameList);

				m_dropdownList[i].dropdown.AddOptions(dropNameList);
			}
		}

		private void PlayDropdown(eSoundCategory category, string dropdownStr)
		{
			SoundResource	resourceList = null;
			switch (category) {
				case eSoundCategory.BGM:
					SoundSystem.instance.StopGroup("bgm", true, 0f);
					// Parsing the caption works because the options came from this same enum's
					// names; a name that is not a member would throw.
					SoundNameList.BGM	typeBGM = (SoundNameList.BGM)Enum.Parse(typeof(SoundNameList.BGM), dropdownStr);
					resourceList = SoundNameList.GetResource(typeBGM);
					break;
				case eSoundCategory.VOICE:
					SoundNameList.VOICE	typeVOICE = (SoundNameList.VOICE)Enum.Parse(typeof(SoundNameList.VOICE), dropdownStr);
					resourceList = SoundNameList.GetResource(typeVOICE);
					break;
				case eSoundCategory.SE:
					SoundNameList.SE	typeSE = (SoundNameList.SE)Enum.Parse(typeof(SoundNameList.SE), dropdownStr);
					resourceList = SoundNameList.GetResource(typeSE);
					break;
			}
			// A category that matches no case leaves resourceList null before this call.
			SoundSystem.instance.Play(resourceList, null, 0f);
		}

		private void PlayInputField(eSoundCategory category, string inputStr)
		{
			SoundResource	resourceList = null;
			switch (category) {
				case eSoundCategory.BGM:
					SoundSystem.instance.StopGroup("bgm", true, 0f);
					// The typed name must match a resource in SoundPool for the "bgm" group with
					// "singleassets"; the voice and SE cases differ only in the group name.
					resourceList = SoundPool.instance.GetResource(inputStr, "bgm", "singleassets");
					break;
				case eSoundCategory.VOICE:
					resourceList = SoundPool.instance.GetResource(inputStr, "voice", "singleassets");
					break;
				case eSoundCategory.SE:
					resourceList = SoundPool.instance.GetResource(inputStr, "se", "singleassets");
					break;
			}
			SoundSystem.instance.Play(resourceList, null, 0f);
		}

		private void SetBtnCallback()
		{
			for (int i = 0; i < m_dropdownList.Length; i++) {
				// Each entry's button calls back with its own category, so one handler serves all
				// entries of a kind.
				m_dropdownList[i].SetBtnCallback(PlayDropdown);
			}
			for (int i = 0; i < m_inputFieldList.Length; i++) {
				m_inputFieldList[i].SetBtnCallback(PlayInputField);
			}
		}
	}
}
