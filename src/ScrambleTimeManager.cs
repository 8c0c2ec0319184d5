/*
 * Static helpers for dates and durations. ChangeDate returns false without checking anything, and
 * SameDate compares two Unix times by a shifted calendar day. GetTime labels a seconds count in
 * its largest nonzero unit.
 */
using UnityEngine;
using System;
using Scramble.Lib.Util;
using Scramble.Game.Common;

public static class ScrambleTimeManager
{
    /// <summary>
    /// 指定UTC時刻が前回記録した日付に属しているか
    /// </summary>
    public static bool ChangeDate()
    {
        return false;
    }
    /// <summary>
    /// 前回から同じ日付か
    /// </summary>
    private static bool SameDate(long utcTimeNew, long utcTimeOld)
    {

        var utObjNew = new UnixTime(utcTimeNew);
        DateTime dtNewTime = utObjNew.Date.Date; //local

        var utObjOld = new UnixTime(utcTimeOld);
        DateTime dtOldTime = utObjOld.Date.Date; //local

        long jpNewDateChangeSecond = UnixTime.NEWDATE_CHECK_JAP_HOUR * BaseCommonConst.ConstTime.HOUR_SEC; //数時間余裕を持たせて新しい日に切り替える

        //utcのまま計算するとデイリークエストが日本時間20時に切り替わる
        DateTime nowDateImo = utObjNew.Date.AddHours(UnixTime.JAP_TIMEZONE_HOUR).AddSeconds(-jpNewDateChangeSecond);
        DateTime oldDateImo = utObjOld.Date.AddHours(UnixTime.JAP_TIMEZONE_HOUR).AddSeconds(-jpNewDateChangeSecond);

        return nowDateImo.Date <= oldDateImo.Date;
    }

    /// <summary>
    /// リストに使用する人間が読める時短表示の取得(あくまで表示専用)
    /// </summary>
    public static string GetTime(long time)
    {
        // Integer division truncates, so a day plus some hours shows as days alone.
        long day = time / BaseCommonConst.ConstTime.DAY_SEC;

        if (day != 0)
        {
            return day + "日";
        }

        long hour = time / BaseCommonConst.ConstTime.HOUR_SEC;

        if (hour != 0)
        {
            return hour + "時間";
        }

        long min = time / BaseCommonConst.ConstTime.MIN_SEC;

        if (min != 0)
        {
            return min + "分";
        }

        return time + "秒";
    }
}
