/*
 * Fills the top plate for a rate battle with the user's arena rank icon and title, arena points,
 * points left to the next rank, and current and maximum win streaks. Setup calls the base setup
 * first, then takes everything from one UserData read, with SetArenaPoint handling the point
 * lines.
 */
using Scramble.Game.Master;

using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	public class RateBattleSortieReadyTop : AbstractSortieReadyTop
	{
		[SerializeField]
		private ArenaIcon m_arenaIcon = null;

		[SerializeField]
		private ArenaTitle m_arenaTitle = null;

		[SerializeField]
		private Text m_arenaPointText = null;

		[SerializeField]
		private Text m_untilNextArenaPointText = null;

		[SerializeField]
		private GameObject m_untilNextArenaPointObj = null;

		[SerializeField]
		private Text m_nowWinStreakText = null;

		[SerializeField]
		private Text m_maxWinStreakText = null;

		[SerializeField]
		private Button m_detailBtn = null;


		public override void Setup(System.Collections.Generic.Dictionary<string, object> sceneArg)
		{
			base.Setup(sceneArg);

			UserData userData = UserData.GetData();
			
			m_arenaIcon.Setup(userData.arena_rank, false);
			m_arenaTitle.SetupWithRank(userData.arena_rank);

			SetArenaPoint(userData.arena_rank, userData.arena_point);

			m_nowWinStreakText.text = userData.current_win_streak.ToString();
			m_maxWinStreakText.text = userData.max_win_streak.ToString();

			m_detailBtn.onClick.AddListener(() =>
			{
			});
		}

		void SetArenaPoint(int arenaRank, int arenaPoint)
		{
			m_arenaPointText.text = arenaPoint.ToString();

			// When no rank data exists for the next rank, the remaining-points object is switched
			// off and stays off.
			var nextRankData = ArenaRankData.GetWithRank(arenaRank + 1);
			if (nextRankData == null)
			{
				m_untilNextArenaPointObj.SetActive(false);
			}
			else
			{
				// Remaining points are the next rank's requirement minus the current points; for
				// example, 800 minus 650 gives 150.
				int nextRankPoint = nextRankData.required_point - arenaPoint;
				m_untilNextArenaPointText.text = nextRankPoint.ToString();
			}
		}
	}
}
