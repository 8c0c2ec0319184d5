/*
 * Runs the quest result sequence. Setup stores the callback, the camp and fort counts and the
 * result type, sets the animator's first-reward and treasure flags, and starts QuestResultFlow.
 * The flow plays the fort bonus when a campaign with rewards exists, starts the main animation,
 * shows first-clear rewards if any, then the crown missions, then the treasure chest. Before each
 * stage it resets a shared isEndAction flag and waits until that stage's callback sets it, and it
 * calls the end callback after the last stage.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using Scramble.Lib.Sound;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Result
{
	public class MenuParts_ResultQuest : MonoBehaviour
	{
		//--------　メニューパーツ　--------

		[SerializeField]
		private Animator m_animator;
		[SerializeField]
		private MenuParts_ResultQuestReward m_reward;
		[SerializeField]
		private MenuParts_ResultQuestCrown m_crown;
		[SerializeField]
		private MenuParts_ResultTreasureChest m_treasure;
		[SerializeField]
		private Menu_CrushFortBonus m_crushFort;


		//--------　基本情報　--------

		private Action m_endCallback;
		private SceneRoot_Result.eResultType m_resultType;

		private bool m_existFirstReward;

		private int m_crushCampCount;
		private int m_crushFortCount;



		//--------　初期化　--------

		public void Setup(Action endCallback, SceneRoot_Result.eResultType resultType, int crushCampCount, int crushFortCount)
		{
			// The loading indicator is hidden before the result panel is shown.
			Menu_NowLoading.Instance.Deactive(true);
			
			gameObject.SetActive(true);

			m_endCallback		= endCallback;
			m_resultType		= resultType;
			m_crushCampCount	= crushCampCount;
			m_crushFortCount	= crushFortCount;

			// Both flags must be set before the flow starts, because the animator reads them once
			// the StartAnim trigger fires.
			SetExistFirstReward();	// 初回報酬があるかどうか
			SetExistTreasure();		// 宝箱が出現するかどうか

			StartCoroutine(QuestResultFlow());
		}

		//--------　クエストリザルトの流れ　--------

		private IEnumerator QuestResultFlow()
		{
			// One flag is reused by every stage, so each stage resets it to false before waiting
			// on its callback.
			bool isEndAction = false;

			//////////
			// 攻城戦報酬
			var l_crushFortData = ResultCrushFortBonusData.GetData();
			// Requires the campaign flag and at least one reward; a null or empty reward array
			// skips this stage.
			if (l_crushFortData.is_crush_fort_campaign == true && l_crushFortData.rewards != null && 0 < l_crushFortData.rewards.Length)
			{
				isEndAction = false;
				m_crushFort.Setup(m_crushCampCount, m_crushFortCount, delegate () { isEndAction = true; });
				while (!isEndAction) { yield return null; }
			}
			//////////
			// アニメ開始
			m_animator.SetTrigger("StartAnim");


			//////////
			// 初回報酬表示演出
			if (m_existFirstReward)
			{
				FirstRewardData	firstRewardData	= Scramble.Game.Master.FirstRewardData.GetData();
				if(firstRewardData.rewards.Length != 0)
                {
					// Materials are fetched before the item display only when at least one reward
					// is of the Material type.
					bool	existMaterial		= firstRewardData.rewards.Where(item => item.type_enum == RewardMasterData.eRewardType.Material).Count() > 0;

					if(existMaterial)
                    {
						yield return Apis.Api_GetMaterials();
                    }
				}

				isEndAction = false;
				m_reward.StartItem(delegate ()
				{
					isEndAction = true;
				});
				while (!isEndAction) { yield return null; }

				isEndAction = false;
				m_reward.FirstGetTitleIcon(delegate ()
				{
					isEndAction = true;
				});
				while (!isEndAction) { yield return null; }

				// Holds the reward display for one second before the animation moves on.
				yield return new WaitForSeconds(1.0f);

				m_animator.SetTrigger("ItemEnd");
			}

			//////////
			// クラウン表示演出
			yield return null;	// 一回挟まないとパラメータ更新されてないので
			m_animator.SetTrigger("ItemEnd");
			// isCrownActive reports the crown object's active state, so this waits until the
			// animator has shown the crown panel.
			while (!m_crown.isCrownActive) { yield return null; }
			isEndAction = false;
			m_crown.Setup(m_resultType, delegate () { isEndAction = true; });
			while (!isEndAction) { yield return null; }

			m_animator.SetTrigger("CrownEnd");

			//////////
			// 宝箱ガチャ演出
			isEndAction = false;
			// Runs even when no box id was found; the Treasure bool only changes what the animator
			// plays.
			m_treasure.Setup(m_resultType, delegate () { isEndAction = true; });
			while (!isEndAction) { yield return null; }

			////////
			//終了処理（報酬受取は終了後に行う)
			m_endCallback();
		}



		//--------　その他処理  --------

		// 初回報酬
		private void SetExistFirstReward()
		{
			// The default is true and becomes false only when the first-reward data has no
			// rewards.
			m_existFirstReward = true;

			FirstRewardData		data = FirstRewardData.GetData();
			if (data.rewards.Length == 0)
			{
				m_existFirstReward = false;
			}

			m_animator.SetBool("FirstCompensation", m_existFirstReward);
		}

		// 宝箱
		private void SetExistTreasure()
		{
			// boxId stays 0 for other result types or missing finish data, which sets Treasure to
			// false.
			int boxId = 0;

			switch (m_resultType)
			{
				case SceneRoot_Result.eResultType.StoryQuest:
					QuestFinishData questFinishData = QuestFinishData.GetData();
					if (questFinishData != null) { boxId = questFinishData.treasure_box_id; }
					break;
				case SceneRoot_Result.eResultType.SubQuest:
					SubQuestFinishData subQuestFinishData = SubQuestFinishData.GetData();
					if (subQuestFinishData != null) { boxId = subQuestFinishData.treasure_box_id; }
					break;
				case SceneRoot_Result.eResultType.EventQuest:
					EventQuestFinishData eventQuestFinishData = EventQuestFinishData.GetData();
					if (eventQuestFinishData != null) { boxId = eventQuestFinishData.treasure_box_id; }
					break;
			}

			// IDがあったら宝箱登場
			m_animator.SetBool("Treasure", boxId != 0);
		}


		//--------　アニメイベント  --------

		private void PlayTreasureBoxSE()
		{
			// Forwards the animator's treasure-box event to the chest component.
			m_treasure.PlayTreasureBoxSE();
		}
	}
}
