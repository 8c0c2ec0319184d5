/*
 * Runs the tournament challenge panel as a sequence of statuses. Setup stores the close callback,
 * shows BeforeChallenge on both the page and the button, and then shows the panel. Each button
 * callback picks the next status and pushes it to the page and the button together, so the two
 * stay in step. Awake hides the panel and binds the close button, so it stays hidden until Setup
 * runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Battle.Tournament.Challenge
{
	// ミニゲーム「トーナメントチャレンジ」で使われるビューの制御
	public class TournamentChallenge : MonoBehaviour
	{
		public enum eChallengeStatus
		{
			BeforeChallenge,    // トーナメント勝負前
			Challenging,        // チャレンジ中
			Clear,              // チャレンジ成功
			ReceivedReward,     // 受け取り後
		}

		[SerializeField] private Text m_titleText;
		[SerializeField] private TournamentChallengePage m_page;
		[SerializeField] private TournamentChallengeButton m_button;
		[SerializeField] private Button m_closeBtn;

		[SerializeField] private string m_grandStr = "グランドチャレンジ";
		[SerializeField] private string m_classicStr = "クラシックチャレンジ";

		private Action m_closeCB = null;

		public void Setup(Action closeCB)
		{
			m_closeCB = closeCB;
			var status = eChallengeStatus.BeforeChallenge;
			m_page.SetPage(status);
			m_button.Setup(status, StartChallenge, GotoBattle, ReceiveReward);
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// 挑戦開始
		/// </summary>
		private void StartChallenge()
		{
			bool isTicket = true;
			if (!isTicket)
			{
				// 石が足りない場合は石ダイアログを表示
				Menu_Header.Instance.OpenStoneDialog();
				return;
			}

			var status = eChallengeStatus.Challenging;
			m_page.SetPage(status);
			m_button.SetBtn(status);
		}

		/// <summary>
		/// 対戦へ
		/// </summary>
		private void GotoBattle()
		{
		}

		/// <summary>
		/// 報酬受け取り
		/// </summary>
		private void ReceiveReward()
		{
			var status = eChallengeStatus.ReceivedReward;
			m_page.SetPage(status);
			m_button.SetBtn(status);
		}

		/// <summary>
		/// Close hides the panel first and then calls the callback, if Setup was given one.
		/// </summary>
		private void Close()
		{
			this.gameObject.SetActive(false);
			if (m_closeCB != null)
			{
				m_closeCB();
			}
		}

		private void Awake()
		{
			this.gameObject.SetActive(false);
			m_closeBtn.onClick.AddListener(Close);
		}
	}
}
