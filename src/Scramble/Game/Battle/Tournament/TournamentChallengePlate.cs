/*
 * Builds the coliseum section. It creates one banner for each battle in the order received, shows
 * the counts of both key items, and keeps a header with the first banner's hours while it is open
 * or a countdown while it is closed. Only the first banner reports its schedule, through
 * UpdateSchedule, which stores the times and redraws the header. Update then redraws the header
 * each frame once m_nextUpdateTime has passed.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;

using Scramble.Game;
using Scramble.Game.Battle;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Battle.Tournament {
	public class TournamentChallengePlate : MonoBehaviour {
		/// <summary>
		/// Prefix placed before the time left until the next opening.
		/// </summary>
		[SerializeField] private string m_closeTimeString = "次の開催まで";

		[SerializeField] private RectTransform	m_bannerRootObject;
		[SerializeField] private GameObject		m_bannerPrefab;

		[SerializeField] private Text 			m_casualKeyNumText;
		[SerializeField] private Text 			m_challengeKeyNumText;

		[SerializeField] private GameObject		m_openedTextObject;
		[SerializeField] private Text			m_openTimeText;
		[SerializeField] private GameObject		m_closedTextObject;
		[SerializeField] private Text			m_closeTimeText;

		private List<TournamentChallengeBannerNode> m_banners;
		private ulong m_openTime;
		private ulong m_closeTime;

		/// <summary>
		/// Server UTC time before which UpdateScheduleUI skips work; both branches of
		/// UpdateScheduleUI set it.
		/// </summary>
		private ulong m_nextUpdateTime = 0;

		private bool m_isSetup = false;

		/// <summary>
		/// These ids match the key ids given to each banner's serialized fields.
		/// </summary>
		private readonly int CASUAL_KEY_ITEM_ID	  = 4001;
		private readonly int CHALLENGE_KEY_ITEM_ID= 4000;

		private void Update() {
			if(!m_isSetup) { return; }
			this.UpdateScheduleUI();
		}

		public void Setup(EventBattleData[] battleData, System.Action<EventBattleData> onClick) {
			if(battleData == null || battleData.Length == 0) {
				this.gameObject.SetActive(false);
				return;
			}

			m_banners = new List<TournamentChallengeBannerNode>();
			// 取得した順番にそってバナーを並べる
			foreach(var banner in battleData) {
				var go = GameObject.Instantiate(m_bannerPrefab, m_bannerRootObject);
				var bannerNode = go.GetComponent<TournamentChallengeBannerNode>();
				// This is a reference comparison with the first element, so an instance repeated
				// later in the array would also receive the callback.
				if(banner == battleData.FirstOrDefault()) {
					// 一番目だけスケジュール変更時にバナー切り替えをする
					bannerNode.Setup(banner, onClick, this.UpdateSchedule);
				}
				else {
					bannerNode.Setup(banner, onClick);
				}

				m_banners.Add(bannerNode);
			}

			// Key counts are read once here and are not refreshed while the plate stays up.
			var casualKeyQuantity = UserItemData.GetQuantityWithItemId(CASUAL_KEY_ITEM_ID);
			var challengeKeyQuantity = UserItemData.GetQuantityWithItemId(CHALLENGE_KEY_ITEM_ID);
			m_casualKeyNumText.text = casualKeyQuantity.ToString();
			m_challengeKeyNumText.text = challengeKeyQuantity.ToString();

			// Setup後にレイアウトの調整
			LayoutRebuilder.MarkLayoutForRebuild(m_bannerRootObject);

			// The plate's own layout is rebuilt right away so its size is correct before the
			// parent lays out.
			var rectTransform = this.gameObject.GetComponent<RectTransform>();
			LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
			m_isSetup = true;
		}

		public void OnClickColosseumBattleHelp() {
			var webViewWindow = WebViewWindow.Instance;
			webViewWindow.Setup();
			StartCoroutine(webViewWindow.VisibleWindow(WebViewWindow.eUrlId.HelpColiseum));
		}

		private void UpdateSchedule(ulong openTime, ulong closeTime) {
			m_openTime	= openTime;
			m_closeTime	= closeTime;

			this.UpdateScheduleUI();
		}

		/// <summary>
		/// m_openTime and m_closeTime stay zero when the first banner reports no schedule: it has
		/// none and is open at all times, which shows the open state without hours.
		/// </summary>
		private void UpdateScheduleUI() {
			var nowServerUTCTime= RealTimeManager.NowServerUtcTime;

			if(m_nextUpdateTime > nowServerUTCTime) {
				return;
			}

			bool isAnyTime = m_closeTime == 0;
			// For example, with a window of 10:00 to 12:00 and a time of 11:00, the open branch
			// runs; at 13:00 the closed branch shows the countdown.
			if(isAnyTime || (m_openTime <= nowServerUTCTime && nowServerUTCTime < m_closeTime)) {
				// 開催中のUI
				m_openedTextObject.SetActive(true);
				m_closedTextObject.SetActive(false);

				var openTimeToLocal	= ServerSyncTimeUtil.ChangeDateTime(m_openTime);
				var closeTimeToLocal= ServerSyncTimeUtil.ChangeDateTime(m_closeTime);
				openTimeToLocal		= openTimeToLocal.ToLocalTime();
				closeTimeToLocal	= closeTimeToLocal.ToLocalTime();

				// Hours are not padded and minutes use two digits, so a window of 9:05 to 11:30
				// reads "9:05～11:30".
				m_openTimeText.text	=  isAnyTime ? string.Empty : string.Format("{0}:{1:D2}～{2}:{3:D2}", openTimeToLocal.Hour, openTimeToLocal.Minute, closeTimeToLocal.Hour, closeTimeToLocal.Minute);

				// In the always-open case m_closeTime is 0, so this value lets the check run on
				// every frame.
				m_nextUpdateTime	= m_closeTime;
			}
			else {
				// 終了中
				m_openedTextObject.SetActive(false);
				m_closedTextObject.SetActive(true);
				var nextOpenTimeString= ServerSyncTimeUtil.GetTimeDiff(nowServerUTCTime, m_openTime);

				m_closeTimeText.text = m_closeTimeString + nextOpenTimeString;

				// Set to now, which is not greater than the next frame's time, so the countdown
				// text is rebuilt every frame while closed.
				m_nextUpdateTime	= nowServerUTCTime;
			}
		}
	}
}
