/*
 * Builds the top plate for a promotion battle: a conditions line made from the game count and
 * required wins, and one stamp per promotion game showing whether it was played and won. The
 * counts and results come from ArenaStatusData. Each stamp is a new instance of m_stampObj bound
 * under m_stampAnchor.
 */
using Scramble.Game.Master;
using Scramble.Lib.Util;

using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Scramble.Game.SortieReady.Top
{
	public class PromotionBattleSortieReadyTop : AbstractSortieReadyTop
	{
		[SerializeField]
		private Text m_conditionsText = null;

		[SerializeField]
		private Transform m_stampAnchor = null;

		[SerializeField]
		private GameObject m_stampObj = null;

		[SerializeField]
		private string m_conditionsStr = "{0}戦中{1}勝利で昇格";


		[SerializeField]
		private Button m_detailBtn = null;


		public override void Setup(Dictionary<string, object> sceneArg)
		{
			base.Setup(sceneArg);


			// 挑戦試合回数、勝利必要回数取得
			ArenaStatusData arenaStatusData = ArenaStatusData.GetData();
			int promotionGameCount = arenaStatusData.arena_status_detail.promotion_game_count;
			int promotionGameRequieredWinCount = arenaStatusData.arena_status_detail.promotion_game_requiered_win_count;

			// 条件テキスト
			ArenaStatusDetailData.eResultStatus[] battleResult = arenaStatusData.arena_status_detail.GetBattleResult();
			// Placeholder {0} receives the game count and {1} the required win count.
			m_conditionsText.text = string.Format(m_conditionsStr, promotionGameCount, promotionGameRequieredWinCount);

			// 試合数分の判子
			for (int i=0; i<promotionGameCount; i++)
			{
				// battleResult must hold at least promotionGameCount entries; NotYet marks a game
				// not yet played.
				bool gameCompleted = battleResult[i] != ArenaStatusDetailData.eResultStatus.NotYet;
				bool win = battleResult[i] == ArenaStatusDetailData.eResultStatus.Win;

				GameObject stampObj = Instantiate(m_stampObj);
				UGUIUtil.BindTransform(m_stampAnchor, stampObj.transform);

				PromotionBattleIcon stamp = stampObj.GetComponent<PromotionBattleIcon>();
				// Stamps are numbered from 1, so index 0 shows as game 1.
				stamp.Setup(i + 1, gameCompleted, win);
			}
		}
	}
}
