/*
 * Fills the top plate for a guild event battle from the user's arena data: rank icon and title,
 * current points, points still needed for the next rank, and current and best win streaks. Setup
 * runs the base setup first, reads UserData once, and passes rank and points to SetArenaPoint.
 */
using Scramble.Game.Master;

using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SortieReady.Top
{
	public class GuildEventBattleSortieReadyTop : AbstractSortieReadyTop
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

			// With no rank above the current one, the remaining-points line is hidden, and nothing
			// here shows it again.
			var nextRankData = ArenaRankData.GetWithRank(arenaRank + 1);
			if (nextRankData == null)
			{
				m_untilNextArenaPointObj.SetActive(false);
			}
			else
			{
				// For example, required_point 1500 with arenaPoint 1200 shows 300.
				int nextRankPoint = nextRankData.required_point - arenaPoint;
				m_untilNextArenaPointText.text = nextRankPoint.ToString();
			}
		}
	}
}
