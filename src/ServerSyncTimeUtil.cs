using System;
using UnityEngine;

/// <summary>
/// Utility for syncronization time with server.
/// </summary>
public class ServerSyncTimeUtil : MonoBehaviour
{
	/// <summary>
	/// When false, the time-text helpers below use the device clock through UnixTime instead of the
	/// server offset.
	/// </summary>
	public static bool UseServerSyncTime = true;

	/// <summary>
	/// 1970 年 1 月 1 日の UTC 基準時
	/// </summary>
	public static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static bool isSyncServerTime = false;

	public static ulong SyncUtcTime
	{
		get
		{
			return _syncUtcTime;
		}
	}
	/// <summary>
	/// Server time in milliseconds since the Unix epoch, as received at the last sync.
	/// </summary>
	private static ulong _syncUtcTime;

	/// <summary>
	/// サーバー時刻を取得します。
	/// </summary>
	/// <param name="utcTime"></param>
	public static void SyncServerTime(ulong utcTime)
	{
		// The local clock is sampled right after storing the server value so the two form one
		// offset pair.
		isSyncServerTime = true;
		_syncUtcTime = utcTime;

		_syncLocalUtcTime  = ChangeToUTCTime(GetLocalTime());

		RealTimeManager.SetServerTime (GetNowUtcTime_Server ());
	}

	/// <summary>
	/// クライアントのローカルDateTimeを、UTC基準に変換します。
	/// </summary>
	/// <returns>The time utc time.</returns>
	public static ulong ChangeToUTCTime (DateTime time)
	{
		DateTime utcTime = time.ToUniversalTime ();
		TimeSpan elapsedTime = utcTime - unixEpoch;

		// Milliseconds since the epoch; a time before 1970 gives a negative span and the cast to
		// ulong does not hold it.
		ulong utcMiliSec = (ulong)elapsedTime.TotalMilliseconds;

		return utcMiliSec;
	}

	/// <summary>
	/// UTC時間を、DateTimeに変換する
	/// </summary>
	public static DateTime ChangeDateTime(ulong time)
	{
		return unixEpoch.AddMilliseconds(time);
	}

	/// <summary>
	/// ローカル時刻を取得します。
	/// </summary>
	/// <returns>The local time.</returns>
	public static DateTime GetLocalTime()
	{
		// Already UTC, so ToUniversalTime in ChangeToUTCTime leaves it unchanged.
		return DateTime.UtcNow;
	}


	/// <summary>Returns the utc2 datetime.
	/// Example: 
	/// GMT2UTC("Mon, 21 Sep 2015 11:07:52 GMT") // returns 2015/09/22 2:7:52　---> Convert GMT 2 UTC. Difference is -9 hours
	/// GMT2UTC("Mon, 21 Sep 2015 12:59:50 +0200") // returns 2015/09/21 21:59:50 ---> Convert TimeZone+2 to UTC. Difference is -2 hours
	/// GMT2UTC("07/03/2014 08:14:52 +02:00") // returns 2015/09/21 21:59:50 ---> Convert TimeZone+2 to UTC. Difference is -2 hours
	/// Notice: The successful conversion depends on the Server's GMT format. Current Server's GMT Format = Mon, 21 Sep 2015 12:59:50 GMT from Accuweather Server
	/// </summary>
	/// <returns>The to UT.</returns>
	/// <param name="gmt">Gmt.</param>
	public static DateTime GMT2UTC(string gmt, out bool isParseOK)
	{
		// If every parse fails, this current time is returned with isParseOK false.
		DateTime gmt_datetime = DateTime.UtcNow;
		try {
			string dtFormat = string.Empty;
			// An offset string takes the zzz format; the GMT check that follows then finds no GMT
			// because the text was removed, so only one format stays set.
			if (gmt.IndexOf("+0") != -1) {  //+0 means hour like +02, +0530
				//replate gmt text to ignore value inalid exception.
				gmt = gmt.Replace("GMT", string.Empty);
				dtFormat = "ddd, dd MMM yyyy HH':'mm':'ss zzz";
			}
			if (gmt.ToUpper().IndexOf("GMT") != -1) {
				dtFormat = "ddd, dd MMM yyyy HH':'mm':'ss 'GMT'";
			}

			if (dtFormat != string.Empty) {
				gmt_datetime = DateTime.ParseExact(gmt, dtFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);
			} else {
				gmt_datetime = Convert.ToDateTime(gmt);
			}

			isParseOK = true;
		} catch (FormatException) {
			// Retry with single-digit day ("d") for dates such as "Mon, 1 Sep 2015".
			try {
			string dtFormat = string.Empty;
			if (gmt.IndexOf("+0") != -1) {  //+0 means hour like +02, +0530
				//replate gmt text to ignore value inalid exception.
				gmt = gmt.Replace("GMT", string.Empty);
				dtFormat = "ddd, d MMM yyyy HH':'mm':'ss zzz";
			}
			if (gmt.ToUpper().IndexOf("GMT") != -1) {
				dtFormat = "ddd, d MMM yyyy HH':'mm':'ss 'GMT'";
			}

			if (dtFormat != string.Empty) {
				gmt_datetime = DateTime.ParseExact(gmt, dtFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);
			} else {
				gmt_datetime = Convert.ToDateTime(gmt);
			}
			isParseOK = true;
			} catch {
				//the retry also failed.
				isParseOK = false;
			}

		}	catch {
			//sometimes cannot convert gmt to local UTC.
			isParseOK = false;
		}
			
		// The ticks are re-tagged as UTC without any conversion, whatever Kind the parse produced.
		return new DateTime(gmt_datetime.Ticks, DateTimeKind.Utc);          
	}

	/// <summary>
	/// サーバー時刻を取得します。
	/// </summary>
	public static ulong GetNowUtcTime_Server()
	{
		ulong localUtcTime = ChangeToUTCTime(ServerSyncTimeUtil.GetLocalTime());

		// Local now minus (local - server) at sync, e.g. sync local 1,000,500 and server
		// 1,000,000, local now 1,002,500 gives 1,002,000. The math is in double so a local clock
		// behind the server does not wrap around.
		double gap = localUtcTime - ((double)_syncLocalUtcTime - (double)_syncUtcTime);

		// Before any sync both offsets are 0, so this returns the device clock.
		return (ulong)gap;
	}

	/// <summary>
	/// clientとserver時刻の差を計算する
	/// </summary>
	/// <param name="_ServerUtcTime"></param>
	/// <returns></returns>
	public static TimeSpan ElapsedTimeForDataTime(ulong _ServerUtcTime)
	{
		ulong localUtcTime = ChangeToUTCTime(ServerSyncTimeUtil.GetLocalTime());

		double gap = localUtcTime - ((double)_syncLocalUtcTime - (double)_syncUtcTime);
		// Positive when the given server time lies in the past.
		double elapsedTime = gap - _ServerUtcTime;
		TimeSpan timeSpan = unixEpoch.AddMilliseconds(elapsedTime) - unixEpoch;

		return timeSpan;
	}

	/// <summary>
	/// 2つの時刻の差分を取得する。
	/// </summary>
	/// <param name="startUtcTime"></param>
	/// <param name="endUtcTime"></param>
	/// <returns></returns>
	public static string GetTimeDiff(ulong startUtcTime, ulong endUtcTime)
	{
		// Ranges: over a day shows only days; under an hour shows minutes and seconds only when
		// seconds are nonzero. An end before the start gives an empty string.
		TimeSpan timeSpan = ServerSyncTimeUtil.ChangeDateTime(endUtcTime) - ServerSyncTimeUtil.ChangeDateTime(startUtcTime);

		if (timeSpan.Days > 0)
		{
			return string.Empty + timeSpan.Days + "日";
		}
		if (timeSpan.Hours > 0)
		{
			return string.Empty + timeSpan.Hours + "時間" + timeSpan.Minutes + "分";
		}
		if (timeSpan.Minutes > 0)
		{
			return string.Empty + timeSpan.Minutes + "分" + (timeSpan.Seconds > 0 ? timeSpan.Seconds + "秒" : string.Empty);
		}
		else if (timeSpan.Seconds > 0)
		{
			return string.Empty + timeSpan.Seconds + "秒";
		}

		return string.Empty;
	}

	/// <summary>
	/// ご指定の時刻よりも前だと時刻の差を返す。
	/// </summary>
	/// <param name="_ServerUtcTime"></param>
	/// <returns></returns>
	public static TimeSpan PreviousTimeForDataTime(ulong _ServerUtcTime)
	{
		ulong localUtcTime = ChangeToUTCTime(ServerSyncTimeUtil.GetLocalTime());

		double gap = localUtcTime - ((double)_syncLocalUtcTime - (double)_syncUtcTime);
		double elapsedTime = _ServerUtcTime - gap;
		TimeSpan timeSpan = unixEpoch.AddMilliseconds(elapsedTime) - unixEpoch;

		return timeSpan;
	}

	static ulong _syncLocalUtcTime;

	/// <summary>
	/// 指定時刻から現在までの経過時間の文字列を取得する。
	/// </summary>
	/// <param name="created_at"></param>
	/// <returns></returns>
	public static string GetBeforeNowTimeString(long created_at)
	{
		if(!UseServerSyncTime)
		{
			return Scramble.Lib.Util.UnixTime.beforeNowTimeString(created_at);
		}


		// created_at is in seconds; server times here are milliseconds.
		ulong _ServerUtcTime = (ulong)(created_at * 1000);
		ulong _nowUtcTime = ServerSyncTimeUtil.GetNowUtcTime_Server();

		TimeSpan timeSpan = new TimeSpan();
		string diffTimeStrg;

		timeSpan = ServerSyncTimeUtil.ChangeDateTime(_nowUtcTime) - ServerSyncTimeUtil.ChangeDateTime(_ServerUtcTime);

		// Only the largest unit (plus minutes for hours) is shown, e.g. 1 day 5 hours gives "1日前".
		// A future time gives an empty string.
		if (timeSpan.Days > 0)
		{
			diffTimeStrg = string.Empty + timeSpan.Days + "日前";
		}
		else if (timeSpan.Hours > 0)
		{
			diffTimeStrg = string.Empty + timeSpan.Hours + "時間" + timeSpan.Minutes + "分前";
		}
		else if (timeSpan.Minutes > 0)
		{
			diffTimeStrg = string.Empty + timeSpan.Minutes + "分前";
		}
		else if (timeSpan.Seconds > 0)
		{
			diffTimeStrg = string.Empty + timeSpan.Seconds + "秒前";
		}
		else
		{
			diffTimeStrg = string.Empty;
		}

		return diffTimeStrg;
	}

	public static string GetUtilExpireTimeString(long expire_at, out bool isExpired)
	{
		isExpired = false;

		TimeSpan timeSpan = new TimeSpan();
		if(!UseServerSyncTime)
		{
			return Scramble.Lib.Util.UnixTime.compareTimeString(Scramble.Lib.Util.UnixTime.DateTimeNow, Scramble.Lib.Util.UnixTime.FromUnixTime(expire_at));
		}

		ulong expireUtcTime = (ulong)(expire_at * 1000);
		ulong nowUtcTime = ServerSyncTimeUtil.GetNowUtcTime_Server();

		timeSpan = ServerSyncTimeUtil.ChangeDateTime(expireUtcTime) - ServerSyncTimeUtil.ChangeDateTime(nowUtcTime);

		// Zero or negative remaining time counts as expired and returns an empty string.
		if (timeSpan.Ticks <= 0)
		{
			isExpired = true;
			return string.Empty;
		}
		else if (timeSpan.Days > 0)
		{
			return "あと" + timeSpan.Days + "日間";
		}
		else if (timeSpan.Hours > 0)
		{
			return "あと" + timeSpan.Hours + "時間" + timeSpan.Minutes + "分";
		}
		else if (timeSpan.Minutes > 0)
		{
			// Under an hour always shows seconds, even 0, e.g. "あと3分0秒".
			return "あと" + timeSpan.Minutes + "分" + timeSpan.Seconds + "秒";
		}
		else if (timeSpan.Seconds > 0)
		{
			return "あと" + timeSpan.Seconds + "秒";
		}
		else
		{
			return string.Empty;
		}
	}

}
