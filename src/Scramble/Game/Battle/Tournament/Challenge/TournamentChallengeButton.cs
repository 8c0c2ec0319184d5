/*
 * Shows the one action button that fits a challenge status and forwards its clicks to the
 * callbacks given to Setup. Awake adds each listener once, and each listener reads its callback
 * field when clicked. A later Setup therefore replaces the actions without stacking listeners, and
 * a null callback makes the click do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Scramble.Game.Battle.Tournament.Challenge
{
	/// <summary>
	/// 参加・挑戦・受取　ボタン
	/// </summary>
	public class TournamentChallengeButton : MonoBehaviour
	{
		[SerializeField] private Button m_challengeBtn;
		[SerializeField] private Text m_challengeText;
		[SerializeField] private Button m_battleBtn;
		[SerializeField] private Button m_receiveBtn;
		[SerializeField] private TreasureBoxIcon m_treasureBoxIcon;

		[SerializeField] private string m_challengeTicketStr = "{0}を1枚消費して挑戦";
		[SerializeField] private string m_challengeStoneStr = "皇石{0}を払って挑戦";
		private Action m_challengeCB;
		private Action m_battleCB;
		private Action m_receiveCB;

		public void Setup(TournamentChallenge.eChallengeStatus status, Action challengeCB, Action battleCB, Action receiveCB)
		{
			m_challengeCB = challengeCB;
			m_battleCB = battleCB;
			m_receiveCB = receiveCB;

			SetBtn(status);
		}

		public void SetBtn(TournamentChallenge.eChallengeStatus status)
		{
			// Each button is active for exactly one status, and ReceivedReward shows none of them.
			m_challengeBtn.gameObject.SetActive(status == TournamentChallenge.eChallengeStatus.BeforeChallenge);
			m_battleBtn.gameObject.SetActive(status == TournamentChallenge.eChallengeStatus.Challenging);
			m_receiveBtn.gameObject.SetActive(status == TournamentChallenge.eChallengeStatus.Clear);

			// Only BeforeChallenge and Clear refresh button content; Challenging only switches
			// visibility.
			switch (status)
			{
				case TournamentChallenge.eChallengeStatus.BeforeChallenge:
					SetChallengeBtn();
					break;

				case TournamentChallenge.eChallengeStatus.Clear:
					SetReceiveBtn();
					break;
			}
		}

		private void SetChallengeBtn()
		{
			bool isTicket = true;	// true = 挑戦チケット  / false = 皇石
			// 都合よくチケット or 石のどちらかを表示
			string text = string.Empty;
			// The chosen template's {0} is filled with either the ticket name or the stone amount.
			if (isTicket)
			{
				text = string.Format(m_challengeTicketStr, "挑戦チケット(仮)");
			}
			else
			{
				text = string.Format(m_challengeStoneStr, "100(仮)");
			}
			m_challengeText.text = text;
		}

		private void SetReceiveBtn()
		{
			int masterId = 0;
			m_treasureBoxIcon.SetupWithMasterId(masterId);
		}

		private void Awake()
		{
			m_challengeBtn.onClick.AddListener(() => { if (m_challengeCB != null) m_challengeCB(); });
			m_battleBtn.onClick.AddListener(() => { if (m_battleCB != null) m_battleCB(); });
			m_receiveBtn.onClick.AddListener(() => { if (m_receiveCB != null) m_receiveCB(); });
		}
	}
}
