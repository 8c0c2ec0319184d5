/*
 * Shows one coliseum battle as a banner with its title, background, reward chest, and one of the
 * cost, progress, finished or disabled panels. The panel depends on whether a schedule window is
 * open now and on the user's coliseum status. Setup stores the data, looks up the user's coliseum
 * record, loads the sprites, sets up the child views and runs UpdateOpenTime once. Update then
 * calls UpdateOpenTime every frame, but that call does nothing until m_nextUpdateTime passes.
 * Schedules are daily times placed on today's server date. The window that is open, or the next
 * one to open, is reported through the optional callback.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Scene;

using Scramble.Game;
using Scramble.Game.Battle;
using Scramble.Game.Master;
using Scramble.Game.Common;

namespace Scramble.Game.Battle.Tournament {
	public class TournamentChallengeBannerNode : MonoBehaviour {
		[SerializeField] private Text				m_titleText;
		[SerializeField] private ScrambleImage		m_bgImage;
		[SerializeField] private ScrambleImage		m_rewardImage;
		[SerializeField] private ScrambleImage		m_rewardFilterImage;
		[SerializeField] private TournamentChallengeBannerCostView		m_costObject;
		[SerializeField] private TournamentChallengeBannerProgressView	m_progressObject;
		[SerializeField] private GameObject			m_finishObject;
		[SerializeField] private GameObject			m_disableObject;
		[SerializeField] private GameObject			m_treasureFilterObject;

		private EventBattleData	m_eventBattleData;
		private System.Action<EventBattleData> m_onClick;
		private bool m_isSetup = false;

		/// <summary>
		/// Server UTC time before which UpdateOpenTime returns without work; 0 lets the first call
		/// through.
		/// </summary>
		private ulong m_nextUpdateTime = 0;

		private UserColiseumData m_colosseumData;
		private System.Action<ulong, ulong> m_onUpdateSchedule;

		/// <summary>
		/// Set once no schedule was found; after that UpdateOpenTime returns at once on every call,
		/// so the panels stay as they were last set.
		/// </summary>
		private bool m_isAnyTime = false;

		/// <summary>
		/// These are compared with data.ticket_id to pick the chest sprite; any other ticket id
		/// selects no chest name.
		/// </summary>
		[SerializeField] private int	m_challengeKeyId				= 4000;
		[SerializeField] private int	m_casualKeyId					= 4001;
		[SerializeField] private string	m_challengeTreasureImagePath	= "icon_chest_7007";
		[SerializeField] private string	m_casualTreasureImagePath		= "icon_chest_7006";

		private void Update() {
			if (!m_isSetup) return;
			this.UpdateOpenTime();
		}

		public void Setup(EventBattleData data, System.Action<EventBattleData> onClick, System.Action<ulong, ulong> onUpdateSchedule = null) {
			var assetManager = AssetManager.Instance;

			m_eventBattleData = data;
			m_onClick		  = onClick;
			m_onUpdateSchedule= onUpdateSchedule;

			// The record can be null, and SwitchChallengeObject treats null as a challenge not yet
			// started.
			m_colosseumData   = UserColiseumData.GetWithBattleId(data.id);

			m_titleText.text = data.name;
			Sprite bgSprite	 = assetManager.GetAsset("spritepackingassets/" + data.image_url, typeof(Sprite)) as Sprite;
			m_bgImage.SetSprite(bgSprite);

			string rewardSpriteName = string.Empty;
			if(data.ticket_id == m_challengeKeyId) {
				rewardSpriteName	= m_challengeTreasureImagePath;
			}
			else if(data.ticket_id == m_casualKeyId) {
				rewardSpriteName	= m_casualTreasureImagePath;
			}
			Sprite rewardSprite	 = assetManager.GetAsset("singleassets/" + rewardSpriteName, typeof(Sprite)) as Sprite;
			m_rewardImage.SetSprite(rewardSprite);
			m_rewardFilterImage.SetSprite(rewardSprite);

			m_costObject.Setup(data);
			m_progressObject.Setup(data, m_colosseumData);

			// Runs before m_isSetup is set so the right panel shows at once; it reads
			// m_eventBattleData, so the data must be stored first.
			this.UpdateOpenTime();

			m_isSetup = true;
		}

		public void OnClickRewardButton() {
			var webViewWindow	= WebViewWindow.Instance;
			string tourInfoUrl	= webViewWindow.GetUrl(WebViewWindow.eUrlId.EventBattleDetail) + m_eventBattleData.event_id.ToString();
			webViewWindow.Setup();
			StartCoroutine(webViewWindow.VisibleWindow(WebViewWindow.eUrlId.EventBattleDetail, tourInfoUrl));
		}


		public void OnClick() {
			if(m_onClick != null) {
				m_onClick(m_eventBattleData);
			}
		}

		/// <summary>
		/// isSettion is true when a window is open now or the banner is open at all times. In
		/// session, None or Received shows the cost panel, Challenging shows progress and Done
		/// shows finished. Out of session, Done still shows finished and every other state is
		/// disabled with the chest filter. Statuses outside these cases leave the panels as they
		/// are.
		/// </summary>
		private void SwitchChallengeObject(UserColiseumData data, bool isSettion) {
			if(isSettion) {
				if(data == null || data.status_enum == UserColiseumData.eStatus.None || data.status_enum == UserColiseumData.eStatus.Received) {
					m_costObject.gameObject.SetActive(true);
					m_progressObject.gameObject.SetActive(false);
					m_finishObject.SetActive(false);
					m_disableObject.SetActive(false);
					m_treasureFilterObject.SetActive(false);
				}
				else if(data.status_enum == UserColiseumData.eStatus.Challenging) {
					m_costObject.gameObject.SetActive(false);
					m_progressObject.gameObject.SetActive(true);
					m_finishObject.SetActive(false);
					m_disableObject.SetActive(false);
					m_treasureFilterObject.SetActive(false);
				}
				else if(data.status_enum == UserColiseumData.eStatus.Done) {
					m_costObject.gameObject.SetActive(false);
					m_progressObject.gameObject.SetActive(false);
					m_finishObject.SetActive(true);
					m_disableObject.SetActive(false);
					m_treasureFilterObject.SetActive(false);
				}
			}
			else {
				if(data == null || data.status_enum == UserColiseumData.eStatus.None || data.status_enum == UserColiseumData.eStatus.Challenging || data.status_enum == UserColiseumData.eStatus.Received) {
					m_costObject.gameObject.SetActive(false);
					m_progressObject.gameObject.SetActive(false);
					m_finishObject.SetActive(false);
					m_disableObject.SetActive(true);
					m_treasureFilterObject.SetActive(true);
				}
				else if(data.status_enum == UserColiseumData.eStatus.Done) {
					m_costObject.gameObject.SetActive(false);
					m_progressObject.gameObject.SetActive(false);
					m_finishObject.SetActive(true);
					m_disableObject.SetActive(false);
					m_treasureFilterObject.SetActive(false);
				}
			}
		}

		private void UpdateOpenTime() {
			ulong nowTime = RealTimeManager.NowServerUtcTime;

			// 毎秒Update走る可能性があるので
			if(m_isAnyTime || m_nextUpdateTime > nowTime) {
				return;
			}

			// Each schedule becomes a pair of server UTC times for the current or next occurrence
			// of that daily window.
			var timeList = new List<BannerSchedule>();
			if(m_eventBattleData.schedules != null) {
				var nowServerDateTime = ServerSyncTimeUtil.ChangeDateTime(nowTime);

				foreach(var schedule in m_eventBattleData.schedules) {
					var timeBasePair	= new BannerSchedule();

					var openTime		= System.DateTime.Parse(schedule.opened_time);
					var closeTime		= System.DateTime.Parse(schedule.closed_time);

					// Only the time of day from the schedule strings is kept; the date is taken
					// from the server's current date.
					openTime			= new System.DateTime(nowServerDateTime.Year, nowServerDateTime.Month, nowServerDateTime.Day, openTime.Hour, openTime.Minute, openTime.Second);
					closeTime			= new System.DateTime(nowServerDateTime.Year, nowServerDateTime.Month, nowServerDateTime.Day, closeTime.Hour, closeTime.Minute, closeTime.Second);
					// A window crossing midnight, such as 22:00 to 02:00, keeps close after open:
					// before today's close it opens on the previous day, otherwise it closes on the
					// next day.
					if(closeTime < openTime) {
						if(nowServerDateTime < closeTime) {
							openTime = openTime.AddDays(-1.0f);
						}
						else {
							closeTime = closeTime.AddDays(1.0f);
						}
					}

					// A window that has already ended today moves to tomorrow. For example, 10:00
					// to 12:00 checked at 13:00 becomes tomorrow's 10:00 to 12:00, so it counts as
					// the next opening.
					if(openTime < nowServerDateTime && closeTime < nowServerDateTime) {
						openTime = openTime.AddDays(1.0f);
						closeTime = closeTime.AddDays(1.0f);
					}

					// Converted back to the same ulong scale as nowTime so both can be compared
					// directly.
					timeBasePair.openedTime		= ServerSyncTimeUtil.ChangeToUTCTime(openTime);
					timeBasePair.closedTime		= ServerSyncTimeUtil.ChangeToUTCTime(closeTime);

					timeList.Add(timeBasePair);
				}
			}

			// A battle without schedules is treated as always open.
			if(timeList.Count == 0) {
				m_isAnyTime = true;
			}

			// 今開催しているスケジュールを探す
			var nowSchedule = timeList.FirstOrDefault((BannerSchedule f)=> {
				return (f.openedTime <= nowTime && nowTime < f.closedTime);
			});
			// Panels are switched before the callback so the banner matches the time just checked.
			this.SwitchChallengeObject(m_colosseumData, (nowSchedule != null || m_isAnyTime));

			if(nowSchedule != null) {
				if(m_onUpdateSchedule != null) {
					m_onUpdateSchedule(nowSchedule.openedTime, nowSchedule.closedTime);
				}
				// Sleep until this window closes; the next pass then finds the following window.
				m_nextUpdateTime	= nowSchedule.closedTime;
			}
			else {
				// 今開催しているスケジュールがないので、最も近い開催まで待つ
				// 今回開催するスケジュール一覧
				var choocedSchedules	= timeList.OrderBy(o => o.openedTime).Where(w => w.openedTime >= nowTime);

				// This takes the earliest window opening at or after now. Past windows were moved
				// forward earlier, so in most cases a future window is found.
				nowSchedule		= choocedSchedules.FirstOrDefault();
				if(nowSchedule != null) {
					// 開催
					if(m_onUpdateSchedule != null) {
						m_onUpdateSchedule(nowSchedule.openedTime, nowSchedule.closedTime);
					}
					// Wake when that window opens. If nothing was found, m_nextUpdateTime stays as
					// it was and the check runs again on the next frame.
					m_nextUpdateTime	= nowSchedule.openedTime;
				}
			}
		}

		/// <summary>
		/// Holds one daily window as server UTC times in the scale of
		/// RealTimeManager.NowServerUtcTime.
		/// </summary>
		private class BannerSchedule {
			public ulong openedTime;
			public ulong closedTime;
		}
	}
}
