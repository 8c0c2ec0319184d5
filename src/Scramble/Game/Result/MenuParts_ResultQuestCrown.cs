/*
 * Fills the crown mission rows from the result mission data and plays their clear animations.
 * Setup picks the extra or normal row set according to the quest's difficulty and fills each row
 * from the mission entry at the same index. It then passes all entries to the complete panel and
 * starts CrownFlow. CrownFlow animates each row cleared in this result in order, then plays the
 * complete animation with its sound, and finally calls the end callback.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using System;
using System.Collections;
using UnityEngine;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultQuestCrown : MonoBehaviour
	{
		//--------　メニューパーツ　--------

		[SerializeField]
		private MenuParts_ResultQuestCrownList[] m_crownList;
		[SerializeField]
		private MenuParts_ResultQuestCrownList[] m_extraCrownList;
		[SerializeField]
		private MenuParts_ResultQuestCrownComplete m_complete;


		//--------　プロパティ　--------

		public bool isCrownActive { get { return this.gameObject.GetActive(); } }


		//--------　初期化　--------

		public void Setup(SceneRoot_Result.eResultType resultType, Action endCallback)
		{
			ResultMissionData[] datas	= ResultMissionData.GetData();

			bool isExtra = IsExtra(resultType);

			MenuParts_ResultQuestCrownList[] crownList = isExtra ? m_extraCrownList : m_crownList;
			// Rows read data by position, so the mission data needs at least as many entries as
			// the chosen row array.
			for (int i = 0; i < crownList.Length; i++)
			{
				crownList[i].Setup(datas[i]);
			}

			m_complete.Setup(datas);

			StartCoroutine(CrownFlow(isExtra, endCallback));
		}

		//--------　クラウン演出  --------

		private IEnumerator CrownFlow(bool isExtra, Action endCallback)
		{
			var l_clearRes		= SoundNameList.GetResource(SoundNameList.SE.RESULT_CROWN_CLEAR);
			var l_completeRes	= SoundNameList.GetResource(SoundNameList.SE.RESULT_CROWN_COMPLETE);

			MenuParts_ResultQuestCrownList[] crownList = isExtra ? m_extraCrownList : m_crownList;

			foreach (MenuParts_ResultQuestCrownList crown in crownList)
			{
				if (crown.isNowClear)
				{
					// Waits for each row to become active before its clear animation starts.
					while (!crown.isCrownListActive) { yield return null; }
					crown.StartClearAnim();
					// The half-second delay makes the clear sound follow the start of the row's
					// animation.
					yield return new WaitForSeconds(0.5f);
					SoundSystem.instance.Play(l_clearRes, null, 0f);
				}
			}

			if (m_complete.isNowComplete)
			{
				// The sequence is 1.5 s of delay, then the sound and the animation together, then
				// a 1 s hold before the callback.
				yield return new WaitForSeconds(1.5f);
				SoundSystem.instance.Play(l_completeRes, null, 0f);
				m_complete.StartCompleteAnim();
				yield return new WaitForSeconds(1.0f);
			}

			endCallback();
		}



		//--------　その他処理  --------

		private bool IsExtra(SceneRoot_Result.eResultType resultType)
		{
			switch (resultType)
			{
				case SceneRoot_Result.eResultType.StoryQuest:
					QuestFinishData questFinishData							= QuestFinishData.GetData();
					// The quest detail id is stored as a string and parsed with int.Parse.
					QuestDetailMasterData questDetailMaster					= QuestDetailMasterData.GetWithId(int.Parse(questFinishData.quest_detail_id));
					return questDetailMaster.difficulty_enum == QuestDetailMasterData.eDifficulty.Extra;
				case SceneRoot_Result.eResultType.SubQuest:
					SubQuestFinishData subQuestFinishData					= SubQuestFinishData.GetData();
					// The sub-quest master is looked up by the finish data's event_quest_id field.
					SubQuestMasterData subQuestMaster						= SubQuestMasterData.GetWithId(int.Parse(subQuestFinishData.event_quest_id));
					return subQuestMaster.difficulty_enum == SubQuestMasterData.eDifficulty.Extra;
				case SceneRoot_Result.eResultType.EventQuest:
					// Event quests always use the normal row set.
					return false;
			}

			return false;
		}
	}
}
