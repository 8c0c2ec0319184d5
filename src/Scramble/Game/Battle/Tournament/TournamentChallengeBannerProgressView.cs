/*
 * Fills the in-progress panel of a coliseum banner: a win gauge with count and limit, and one
 * check icon for each loss, up to the icons that exist.
 */
using UnityEngine;
using UnityEngine.UI;

using Scramble.Game;
using Scramble.Game.Battle;
using Scramble.Game.Master;

namespace Scramble.Game.Battle.Tournament {
	public class TournamentChallengeBannerProgressView : MonoBehaviour {
		[SerializeField] private ScrambleImage	m_winGauge;
		[SerializeField] private Text			m_winCountText;
		[SerializeField] private Text			m_winMaxText;
		[SerializeField] private GameObject[]	m_loseCheckIcon;
		[SerializeField] private Text			m_loseCountText;
		[SerializeField] private Text			m_loseMaxText;

		public void Setup(EventBattleData eventBattleData, UserColiseumData colosseunData) {
			// If either argument is null, the labels and gauge keep their previous values.
			if(eventBattleData == null || colosseunData == null) { return; }

			m_winMaxText.text		= "/" + eventBattleData.win_limit.ToString();
			m_winCountText.text		= colosseunData.win_count.ToString();
			// Fill ratio of wins to limit; for example, 3 wins with a limit of 5 gives 0.6.
			m_winGauge.fillAmount	= (float)colosseunData.win_count / (float)eventBattleData.win_limit;

			m_loseMaxText.text		= "/" + eventBattleData.lose_limit.ToString();
			m_loseCountText.text	= colosseunData.lose_count.ToString();
			// Icons are only turned on here. Losses beyond the array length are skipped, so a
			// count larger than the icon set is shown in the text only.
			for(int index = 0; index < colosseunData.lose_count; ++index) {
				if(index >= m_loseCheckIcon.Length) { continue; }
				m_loseCheckIcon[index].SetActive(true);
			}
		}
	}
}
