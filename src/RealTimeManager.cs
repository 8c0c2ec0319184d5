/*
 * Keeps a server-corrected clock in milliseconds. SetServerTime stores a server time together with
 * the device's elapsed-realtime reading at that moment, and each Update adds the time elapsed
 * since then to the stored server time. The static helpers read that clock and compare it with an
 * end time given in Unix seconds, to build a remaining-time label, a has-ended flag or a raw
 * TimeSpan. DefaultExecutionOrder(-1) runs this Update before scripts with the default order, so
 * they read the value already advanced for the frame.
 */
using System;
using UnityEngine;
using Scramble.Lib.Util;
using Scramble.Lib.Util.ThreadUtil;
using PRIVAVO;
using UnityEngine.Networking;
using Scramble.Game;

[DefaultExecutionOrder(-1)]
public class RealTimeManager : MonoBehaviour
{
    // 他クラスから場外演算に補正をかけ時刻は不正改ざんできないように対策を取っています

    static private ulong m_serverSyncTime;
    /// <summary>
    /// Elapsed-realtime reading taken at the last SetServerTime; it is the baseline that Update
    /// subtracts.
    /// </summary>
    static private ulong m_localSyncTime;

    /// <summary>
    /// Until SetServerTime is called, both sync fields are 0, so Update makes this value equal to
    /// the raw elapsed realtime.
    /// </summary>
    static ulong m_serverTime = 0;

 

    // サーバー補正した現在時刻（ミリ秒）
    public static ulong NowServerUtcTime
    {
        get{
             return m_serverTime;
        }
    }

    // 現在時刻の更新は、更新処理で取得したタイミングとのズレを計算
    void Update()
    {

        // Example: a sync at server 1,700,000,000,000 with an elapsed reading of 5,000 gives 2,500
        // here when the reading is 7,500. The current time is then 1,700,000,002,500.
        ulong increase = (ulong)ScramblePlugin.GetElapsedRealtime() - m_localSyncTime;

        m_serverTime = m_serverSyncTime + increase;
    }

    // サーバーから受け取った時刻と端末の経過時間を同期させる
    public static void SetServerTime(ulong time)
    {
        // Set at once so NowServerUtcTime is correct before the next Update runs.
        m_serverTime = time;
        m_serverSyncTime = time;
        m_localSyncTime = (ulong)ScramblePlugin.GetElapsedRealtime();
    }

    // どのくらい残りの終了時刻があるのかを文字文にしようとする
    public static string LeftTimeString(ulong endUnixTime, bool isEndLine = false)
    {
        // サーバー補正した現在の時刻を使う
        var nowDateTime = ServerSyncTimeUtil.ChangeDateTime(m_serverTime);

        // ｍｓミリS秒からDateTime化
        DateTime dateTimeEnd = ServerSyncTimeUtil.ChangeDateTime(endUnixTime * 1000);

        // 残り時間を計算
        TimeSpan spanSecond = dateTimeEnd - nowDateTime;
        // isEndLine selects two units (days+hours or hours+minutes). Otherwise one unit is shown.
        // For example, 1 day 3 h 20 min gives "あと1日3時間" or "あと1日".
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
            // Only this branch rounds a span of less than a minute up to "あと1分". With isEndLine,
            // such a span falls through to an empty string.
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
        // Reached once the end is now or past, because every component of a zero or negative span
        // is 0 or below.
        return string.Empty;
    }

    // 終了日はサーバー補正した時刻と比べて終了したかどうか判定する時に使ってください
    public static bool LeftTimeBool(ulong endUnixTime)
    {
        DateTime dateTimeEnd = ServerSyncTimeUtil.ChangeDateTime(endUnixTime * 1000);

        var nowDataTime = ServerSyncTimeUtil.ChangeDateTime(m_serverTime);

        TimeSpan spanSecond = dateTimeEnd - nowDataTime;
        // True at the end instant and after it. Seconds still count because TotalMinutes is
        // fractional.
        return spanSecond.TotalMinutes <= 0;

    }

    /// <summary>
    /// 時間の差を返す
    /// </summary>
    /// <param name="endUnixTime">終了時刻（秒）</param>
    /// <returns>終了時刻までの残り時間</returns>
    public static TimeSpan LeftTimeSpan(ulong endUnixTime){
        // サーバー補正した現在の時刻を使う
        var nowDateTime = ServerSyncTimeUtil.ChangeDateTime(m_serverTime);

        // ｍｓミリS秒からDateTime化
        DateTime dateTimeEnd = ServerSyncTimeUtil.ChangeDateTime(endUnixTime * 1000);

        // 残り時間を計算
        TimeSpan spanSecond = dateTimeEnd - nowDateTime;

        // Negative once the end time has passed.
        return spanSecond;
    }
   
}
