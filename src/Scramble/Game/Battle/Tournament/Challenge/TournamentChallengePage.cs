/*
 * Fills the panel's record, treasure box, win reward and progress gauge sections. SetPage does not
 * read the status it is given and redraws all four sections on every call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Battle.Tournament.Challenge
{
	/// <summary>
	/// 戦績　実績　獲得可能 部分
	/// </summary>
	public class TournamentChallengePage : MonoBehaviour
	{
		[SerializeField] private Text m_winCountText;
		/// <summary>
		/// Needs at least three entries, because SetVictoryOrDefeat indexes 0 to 2.
		/// </summary>
		[SerializeField] private GameObject[] m_loseObjs;	// 0 : win0  1  : win1  2 : win2
		
		[SerializeField] private TreasureBoxIcon m_treasureBoxIcon;
		[SerializeField] private Button m_treasureBoxBtn;

		[SerializeField] private Text m_nowRewardCountText;
		[SerializeField] private Text m_nextRewardCountText;

		[SerializeField] private Image m_gaugeImage;
		[SerializeField] private Text m_gaugePerText;

		private int m_treasureBoxId;

		public void SetPage(TournamentChallenge.eChallengeStatus status)
		{
			SetVictoryOrDefeat();
			SetTreasureBoxReward();
			SetWinReward();
			SetProgressStatusGauge();
		}

		private void SetVictoryOrDefeat()
		{
			m_winCountText.text = 5.ToString();
			m_loseObjs[0].SetActive(true);
			m_loseObjs[1].SetActive(false);
			m_loseObjs[2].SetActive(false);
		}

		private void SetTreasureBoxReward()
		{
			m_treasureBoxIcon.SetupWithMasterId(m_treasureBoxId);
		}

		private void SetWinReward()
		{
			m_nowRewardCountText.text = "x500";
			m_nextRewardCountText.text = "x1000";
		}

		private void SetProgressStatusGauge()
		{
			int currentGaugeCnt = 5;
			int maxGaugeCnt = 14;
			// The cast gives a float ratio, so 5 / 14 fills about 0.357 of the gauge and the text
			// reads 5/14.
			m_gaugeImage.fillAmount = (float)currentGaugeCnt / maxGaugeCnt;
			m_gaugePerText.text = currentGaugeCnt + "/" + maxGaugeCnt;
		}

		private void Awake()
		{
			// m_treasureBoxId is read at click time, so the dialog shows the same id the icon was
			// set up with.
			m_treasureBoxBtn.onClick.AddListener(() => {
				ScrambleDialogUtil.ShowDialog_TreasureBoxDetail(m_treasureBoxId);
			});
		}
	}
}
