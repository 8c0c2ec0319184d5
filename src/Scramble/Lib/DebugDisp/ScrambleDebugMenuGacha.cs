/*
 * Debug menu that fakes a gacha result without a server roll. Play builds effect data from the
 * magic-circle and star dropdowns, and roll data from the card-id fields, toggle and count
 * dropdown. It replaces both entries in ServerDataPool, then requests the Gacha scene with a
 * shortcut argument. Last, it calls the callback stored by Setup. The pool is written before the
 * scene change is requested.
 */
namespace Scramble.Lib.DebugDisp
{
	using Scramble.Game.Master;
	using Scramble.Lib.Api;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuGacha : ScrambleDebugMenuBase
	{
		[SerializeField]
		private Dropdown		m_magicCircleDropdown;

		[SerializeField]
		private Dropdown		m_starDropdown;

		[SerializeField]
		private Dropdown		m_numberOfTimesDropdown;

		[SerializeField]
		private Toggle			m_reversalToggle;

		[SerializeField]
		private InputField[]	m_cardIdInputField;

		[SerializeField]
		private Button			m_playBtn;

		Action	m_callback;

		public override void Setup(Action callback)
		{
			m_callback = callback;
			SetDropdown();
			m_playBtn.onClick.AddListener(Play);
		}

		public override void ResetMenu()
		{
			m_magicCircleDropdown.value = 0;
			m_starDropdown.value = 0;
			m_numberOfTimesDropdown.value = 0;
			m_reversalToggle.isOn = false;
			for (int i = 0; i < m_cardIdInputField.Length; i++) {
				m_cardIdInputField[i].text = string.Empty;
			}
		}

		private void SetDropdown()
		{
			{
				m_magicCircleDropdown.ClearOptions();
				List<string>	nameList = new List<string>();
				nameList.Add("魔法陣：青");
				nameList.Add("魔法陣：金");
				nameList.Add("魔法陣：虹");
				m_magicCircleDropdown.AddOptions(nameList);
			}
			{
				m_starDropdown.ClearOptions();
				List<string>	nameList = new List<string>();
				nameList.Add("星：なし");
				nameList.Add("星：青");
				nameList.Add("星：赤");
				m_starDropdown.AddOptions(nameList);
			}
			{
				m_numberOfTimesDropdown.ClearOptions();
				List<string>	nameList = new List<string>();
				// Option i reads as i+1 draws, so index 0 is one roll and index 29 is thirty;
				// SetCardData adds value + 1 rolls to match.
				for (int i = 0; i < 30; i++) {
					nameList.Add((i + 1) + "連");
				}
				m_numberOfTimesDropdown.AddOptions(nameList);
			}
		}

		private void Play()
		{
			SetEffectData();
			SetCardData();

			var	arg = new Dictionary<string, object>() { { "shortCutTarget", "performance" } };
			Norberex.BaseSystem.Scene.SceneChanger.Instance.Change("Gacha", arg);

			m_callback();
		}

		private void SetEffectData()
		{
			GachaEffectData		effectData = new GachaEffectData();
			// The dropdown indices are stored as they are, so color and star are each 0 to 2 in
			// the order of the options added above.
			effectData.color = m_magicCircleDropdown.value;
			effectData.star = m_starDropdown.value;

			ServerDataPool		pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.GachaEffectData);
			pool.AddData(ServerDataPool.eDataType.GachaEffectData, effectData);
		}

		private void SetCardData()
		{
			List<GachaCardData>		cardDataList = new List<GachaCardData>();
			for (int i = 0; i < m_cardIdInputField.Length; i++) {
				GachaCardData	cardData = new GachaCardData();
				cardData.type = 6;
				// int.Parse throws on an empty or non-numeric field, so every card-id field needs
				// a number; otherwise Play stops before the scene change and the callback.
				cardData.master_id = int.Parse(m_cardIdInputField[i].text);
				
				// is_same is true when an earlier field in this roll already had the same id. For
				// example, ids 5, 7, 5 give false, false, true.
				bool	same = cardDataList.Where(item => item.master_id == cardData.master_id).Count() > 0;
				cardData.is_same = same;
				cardDataList.Add(cardData);
			}

			GachaRollData		rollData = new GachaRollData();
			rollData.result = cardDataList.ToArray();
			rollData.is_hide = m_reversalToggle.isOn;

			List<GachaRollData>		rollDataList = new List<GachaRollData>();
			// The same rollData object is added value + 1 times, so a value of 9 gives 10 entries
			// that all share one result array.
			for (int i = 0; i < (m_numberOfTimesDropdown.value + 1); i++) {
				rollDataList.Add(rollData);
			}

			ServerDataPool		pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.GachaRollData);
			pool.AddData(ServerDataPool.eDataType.GachaRollData, rollDataList.ToArray());
		}
	}
}
