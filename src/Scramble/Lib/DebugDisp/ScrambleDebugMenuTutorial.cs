/*
 * Debug menu that moves the user's tutorial forward to a chosen state. It calls, in order, the
 * server APIs each skipped step needs, then calls the Setup callback. Each step runs only when the
 * current state is before that step's end state and the selected state is at or past it. As a
 * result, steps already done are not repeated.
 */
namespace Scramble.Lib.DebugDisp
{
	using Scramble.Game.Api;
	using Scramble.Game.Master;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	using TUTORIAL_STATE = TutorialManager.eTutorialState;

	public class ScrambleDebugMenuTutorial : ScrambleDebugMenuBase
	{
		[SerializeField]
		private Dropdown	m_dropdown;

		[SerializeField]
		private Button		m_skipBtn;

		Action	m_callback;

		public override void Setup(Action callback)
		{
			m_callback = callback;
			SetDropdown();
			
			m_skipBtn.onClick.AddListener(()=> {
				StartCoroutine(SkipTutorial());
			});
		}

		public override void ResetMenu()
		{
			m_dropdown.value = 0;
		}

		private void SetDropdown()
		{
			m_dropdown.ClearOptions();

			string[]	nameList = Enum.GetNames(typeof(TUTORIAL_STATE));
			List<string>	dropNameList = new List<string>();
			dropNameList.AddRange(nameList);

			m_dropdown.AddOptions(dropNameList);
		}

		private IEnumerator SkipTutorial()
		{
			// One all-zero achievement object is reused for every quest-finish call below.
			var		achvData = new Achievement(0, 0, 0, 0, 0, 0, 0, new int[2], 0, 0, new int[9], new Dictionary<int, Dictionary<int, int>>());

			TUTORIAL_STATE	nowState = UserData.GetData().TutorialState_enum;
			// The dropdown index times 100 gives the state, e.g. index 3 gives state value 300, so
			// state values must be spaced by 100 in declaration order.
			TUTORIAL_STATE	selectState = (TUTORIAL_STATE)(m_dropdown.value * 100);
			
			if ((nowState < TUTORIAL_STATE.GACHA_END) && (TUTORIAL_STATE.GACHA_END <= selectState)) {
				yield return Apis.Api_GachaRollData(9001);
			}

			// Deck, card, event-quest and lord data are fetched on every run, whatever state is
			// selected.
			yield return Apis.Api_GetUserDecks();
			yield return Apis.Api_GetUserCards(0);

			yield return Apis.Api_GetEventQuest();
			yield return Apis.Api_GetUserLordData(false);


			if ((nowState < TUTORIAL_STATE.INGAME01_END) && (TUTORIAL_STATE.INGAME01_END <= selectState)) {	// ストーリクエスト1-1
				yield return Apis.Api_EventQuestStart(1001, 1, 1, 0);
				yield return Apis.Api_EventQuestFinish(1, achvData);
			}

			if ((nowState < TUTORIAL_STATE.POWERUP_END) && (TUTORIAL_STATE.POWERUP_END <= selectState)) {
				// Looks up the user's card with card id 10040 and passes its instance id. The card
				// list is then fetched again after the power-up.
				UserCardData	warLion = UserCardData.GetWithCardId(10040);
				yield return Apis.Api_PowerUpCard(warLion.id, false, 2);
				yield return Apis.Api_GetUserCards(0);
			}

			if ((nowState < TUTORIAL_STATE.INGAME02_END) && (TUTORIAL_STATE.INGAME02_END <= selectState)) {	// ストーリークエスト1-2
				yield return Apis.Api_EventQuestStart(1002, 1, 1, 0);
				yield return Apis.Api_EventQuestFinish(1, achvData);
			}

			if ((nowState < TUTORIAL_STATE.INGAME03_END) && (TUTORIAL_STATE.INGAME03_END <= selectState)) {	// ストーリークエスト1-3
				yield return Apis.Api_EventQuestStart(1003, 1, 1, 0);
				yield return Apis.Api_EventQuestFinish(1, achvData);
			}

			// This step checks the last dropdown index rather than selectState, so only the final
			// option sends the rename request with the user's current name.
			if ((nowState < TUTORIAL_STATE.TUTORIAL_ALLEND) && (m_dropdown.value == (System.Enum.GetNames(typeof(TUTORIAL_STATE)).Length - 1))) {	// 全部終わらせる
				yield return Apis.Api_Rename(UserData.GetData().name);
			}

			m_callback();
		}
	}
}
