/*
 * Routes the sortie-ready top setup to the one plate that matches the battle type, passing the
 * same sceneArg through. Each plate reads its own keys and data sources, so a call fills only the
 * chosen plate and leaves the others as they were. A null sceneArg returns before any plate is
 * touched, and a battle type without a case passes through the switch with no effect.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.SortieReady.Top
{
	public class SortieReadyTop : MonoBehaviour
	{
		[SerializeField]
		private QuestSortieReadyTop m_singleQuestPlate = null;

		[SerializeField]
		private EventQuestSortieReadyTop m_eventQuestPlate = null;

		[SerializeField]
		private SubQuestSortieReadyTop m_subQuestPlate = null;

		[SerializeField]
		private RateBattleSortieReadyTop m_rateBattlePlate = null;

		[SerializeField]
		private PromotionBattleSortieReadyTop m_promotionBattlePlate = null;

		[SerializeField]
		private GuildEventBattleSortieReadyTop m_guildEventBattlePlate = null;

		[SerializeField]
		private EventBattleSortieReadyTop m_eventBattlePlate = null;

		[SerializeField]
		private ColiseumBattleSortieReadyTop m_coliseumBattlePlate = null;


		public void Setup(Dictionary<string, object> sceneArg, SceneRoot_SortieReady.eBattleType battleType)
		{
			if (sceneArg == null)
			{
				return;
			}
			// Each plate used by a case must be assigned, since it is called without a null check.
			switch (battleType)
			{
				case SceneRoot_SortieReady.eBattleType.SingleQuest:
					m_singleQuestPlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.EventQuest:
					m_eventQuestPlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.SubQuest:
					m_subQuestPlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.RateBattle:
					m_rateBattlePlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.PromotionBattle:
					m_promotionBattlePlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.GuildEventBattle:
					m_guildEventBattlePlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.EventBattle:
					m_eventBattlePlate.Setup(sceneArg);
					break;
				case SceneRoot_SortieReady.eBattleType.ColiseumBattle:
					m_coliseumBattlePlate.Setup(sceneArg);
					break;
			}
		}
	}
}
