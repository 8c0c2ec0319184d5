/*
 * Pairs a Unix time in seconds with its DateTime and converts between the two. It also formats
 * relative time labels. "Now" comes from RealTimeManager's server-corrected clock and not from the
 * device clock. The long overloads convert through FromUnixTime, and the ulong overloads treat the
 * end as seconds that they scale to milliseconds for ServerSyncTimeUtil.
 */
using System;
using PRIVAVO;

namespace Scramble.Lib.Util
{

	/// <summary>
	/// UNIXTIME(タイムスタンプ）を変換したり、現在の日時を求めたり、指定した累積時間を過ぎたかどうか判定できる
	/// </summary>
	public class UnixTime
	{
		// 基準時刻
		private static readonly DateTime EPOCH_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// 日の変わる時刻設定
		public static int NEWDATE_CHECK_JAP_HOUR = 5;
		public static int JAP_TIMEZONE_HOUR = 9;


		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="unixTime">Unixtime（秒）</param>
		public UnixTime(long unixTime)
		{
			m_unixTime = unixTime;
			// FromUnixTime returns local time, so Date for this instance is a local DateTime.
			m_dateTime = UnixTime.FromUnixTime(unixTime);
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="dateTime">日時</param>
		public UnixTime(System.DateTime dateTime)
		{
			// FromDateTime goes through ToUniversalTime, so a DateTime whose Kind is Unspecified
			// is read as local time.
			m_unixTime = UnixTime.FromDateTime(dateTime);
			m_dateTime = dateTime;
		}

		public static UnixTime Now { get { return new UnixTime(UnixTime.DateTimeNow); } }

		/// <summary>
		/// 現在の時刻
		/// </summary>
		public static DateTime DateTimeNow
		{
			get {
                // Reads the last value RealTimeManager computed, so it advances only as often as
                // that component updates.
                return ServerSyncTimeUtil.ChangeDateTime(RealTimeManager.NowServerUtcTime);
			}
		}

		/// <summary>
		/// DateTime型の日付
		/// </summary>
		public DateTime Date
		{
			get { return m_dateTime; }
		}

		/// <summary>
		/// unix time
		/// </summary>
		public long Unix
		{
			get { return m_unixTime; }
		}

		/// <summary>
		/// 差を求める
		/// </summary>
		public static TimeSpan operator -(UnixTime a, UnixTime b)
		{
			// DateTime subtraction ignores Kind, so both sides should use the same kind of time.
			return a.m_dateTime - b.m_dateTime;
		}

		///////////////////////////////////////////

		/// <summary>
		/// Unixtimeからシステム横の日時を求める
		/// </summary>
		/// <param name="unixTime">Unixtime（秒）</param>
		/// <returns>ローカル時刻</returns>
		public static DateTime FromUnixTime(long unixTime)
		{
			// 指定した秒を足し、ローカル時刻にする
			return EPOCH_TIME.AddSeconds(unixTime).ToLocalTime();
		}

		/// <summary>
		/// DateTime形式の日時からUnixtimeを求める
		/// </summary>
		/// <param name="dateTime">日時</param>
		/// <returns>Unixtime（秒）</returns>
		public static long FromDateTime(System.DateTime dateTime)
		{
			// { 任意時刻（切り捨て) / さっき求めた基準時刻から、どのくらい時間が経ったかをタイムスパン化 }
			TimeSpan timeSpan = (dateTime.ToUniversalTime() - EPOCH_TIME);

			// 秒単位にして切り捨て
			double seconds = timeSpan.TotalSeconds;

			// The cast truncates toward zero: 1.9 s gives 1, and -1.5 s gives -1.
			return (long)seconds;
		}

		/// <summary>
		/// 指定した時間からどのくらい時間がたったかをStringであらわす
		/// </summary>
		public static string beforeNowTimeString(long serverStartUnixTime)
		{
			DateTime serverStartTime = UnixTime.FromUnixTime(serverStartUnixTime);
			return beforeNowTimeString(serverStartTime);
		}

		public static string beforeNowTimeString(DateTime serverStartDateTime)
		{
			string time = compareTimeString(serverStartDateTime, UnixTime.DateTimeNow);
			// An empty comparison result (start not before now) stays empty and gets no "前"
			// suffix.
			return string.IsNullOrEmpty(time) ? string.Empty : time + "前";
		}

		public static string compareTimeString(DateTime serverStartTime, DateTime serverEndTime)
		{
			// The four values are the components of one end-minus-start span, not totals. For 1
			// day 2 h, Hours is 2.
			int mDay = serverEndTime.Subtract(serverStartTime).Days;
			int mHour = serverEndTime.Subtract(serverStartTime).Hours;
			int mMinute = serverEndTime.Subtract(serverStartTime).Minutes;
			int mSecond = serverEndTime.Subtract(serverStartTime).Seconds;
			string time = string.Empty;
			// A start after the end gives components of zero or below, so the result is empty.
			if (mDay > 0 || mHour > 0 || mMinute > 0 || mSecond > 0)
			{
				// Only the largest unit is chosen: days alone, else hours+minutes, else minutes,
				// else seconds. For example, 0 h 5 min 10 s gives "5分", and 30 s gives "30秒".
				if (mDay > 0)
				{
					time = mDay + "日";
				}
				else
				{
					time = mHour + "時間" + mMinute + "分";
					if (mHour <= 0)
					{
						time = mMinute + "分";
						if (mMinute <= 0)
						{
							time = mSecond + "秒";
						}
					}
				}
			}
			else
			{
				time = string.Empty;
			}
			return time;
		}


		/// <summary>
		/// 期間に終了時刻があった場合にあと何時間なのかをStringで返す
		/// </summary>
		/// <param name="endUnixTime">終了時刻（Unixtime）</param>
		/// <param name="isEndLine">「あと何時」ではなく「あと何時まで」かにするか</param>
		/// <returns>残り時間の文字列</returns>
		public static string LeftTimeString(long endUnixTime, bool isEndLine = true)
		{
			DateTime datetimeOwner = UnixTime.DateTimeNow;
			DateTime dateTimeEnd = UnixTime.FromUnixTime(endUnixTime); // 終了時間 

			TimeSpan spanSecond = dateTimeEnd - datetimeOwner;
			// Same branches as the ulong overload below. With isEndLine, a span of less than one
			// minute returns an empty string.
			if (isEndLine)
			{
				if (spanSecond.Days > 0)
				{
					return "あと" + spanSecond.Days + "日" + spanSecond.Hours + "時間";
				}
				else if (spanSecond.Hours > 0)
				{
					return "あと" + spanSecond.Hours + "時間" + spanSecond.Minutes + "分";
				}
				else if (spanSecond.Minutes > 0)
				{
					return "あと" + spanSecond.Minutes + "分";
				}
			}
			else
			{
				if (spanSecond.Days > 0)
				{
					return "あと" + spanSecond.Days + "日";
				}
				else if (spanSecond.Hours > 0)
				{
					return "あと" + spanSecond.Hours + "時間";
				}
				else if (spanSecond.Minutes > 0)
				{
					return "あと" + spanSecond.Minutes + "分";
				}
				else if (spanSecond.Seconds > 0)
				{
					return "あと1分";
				}
			}
			return string.Empty;
		}

		public static string LeftTimeString(ulong endUnixTime, bool isEndLine = true)
		{
			// Reads the current time from ServerSyncTimeUtil and not from DateTimeNow, unlike the
			// long overload.
			ulong nowUtc = ServerSyncTimeUtil.GetNowUtcTime_Server();
			// サーバー補正した現在の時刻を使う
			DateTime nowDateTime = ServerSyncTimeUtil.ChangeDateTime(nowUtc);

			// ｍｓミリS秒からDateTime化
			DateTime dateTimeEnd = ServerSyncTimeUtil.ChangeDateTime(endUnixTime * 1000);

			// 残り時間を計算
			TimeSpan spanSecond = dateTimeEnd - nowDateTime;
			if (isEndLine)
			{
				if (spanSecond.Days > 0)
				{
					return "あと" + spanSecond.Days + "日" + spanSecond.Hours + "時間";
				}
				else if (spanSecond.Hours > 0)
				{
					return "あと" + spanSecond.Hours + "時間" + spanSecond.Minutes + "分";
				}
				else if (spanSecond.Minutes > 0)
				{
					return "あと" + spanSecond.Minutes + "分";
				}
			}
			else
			{
				if (spanSecond.Days > 0)
				{
					return "あと" + spanSecond.Days + "日";
				}
				else if (spanSecond.Hours > 0)
				{
					return "あと" + spanSecond.Hours + "時間";
				}
				else if (spanSecond.Minutes > 0)
				{
					return "あと" + spanSecond.Minutes + "分";
				}
				else if (spanSecond.Seconds > 0)
				{
					return "あと1分";
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// 期間に終了時刻があった場合になくなったかどうかをboolで返す
		/// </summary>
		/// <param name="endUnixTime">終了時刻（Unixtime）</param>
		/// <returns>終了していればtrue</returns>
		public static bool LeftTimeBool(long endUnixTime)
		{
			DateTime datetimeOwner = UnixTime.DateTimeNow;
			DateTime dateTimeEnd = UnixTime.FromUnixTime(endUnixTime);

			TimeSpan spanSecond = dateTimeEnd - datetimeOwner;
			// True at the end instant and after it.
			return spanSecond.TotalMinutes <= 0;
		}

		public static bool LeftTimeBool(ulong endUnixTime)
		{
			ulong nowUtc = ServerSyncTimeUtil.GetNowUtcTime_Server();
			DateTime datetimeOwner = ServerSyncTimeUtil.ChangeDateTime(nowUtc);
			// Seconds are scaled to milliseconds, as in the ulong LeftTimeString.
			DateTime dateTimeEnd = ServerSyncTimeUtil.ChangeDateTime(endUnixTime * 1000);

			TimeSpan spanSecond = dateTimeEnd - datetimeOwner;
			return spanSecond.TotalMinutes <= 0;
		}


		private long m_unixTime;
		private DateTime m_dateTime;
	}
}
