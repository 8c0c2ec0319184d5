/*
 * Schedules five reminder notifications with one shared message, due 1, 3, 7, 14 and 30 days
 * later, when the app is quit or paused. All five are cancelled on start or resume. They are
 * rescheduled each time the app leaves the foreground, so the delays count from the last time it
 * did.
 */
using UnityEngine;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.Game.Common
{
    public static class LoginLocalNotification
    {
        public static void OnStart()
        {
            RemoveLoginNotice();
        }
        public static void OnQuit()
        {
            SetLoginNotice();
        }

        public static void OnPause(bool _isPause)
        {
            if (_isPause)
            {
                SetLoginNotice();
            }
            else
            {
                RemoveLoginNotice();
            }
        }

        private static void SetLoginNotice()
        {
            // プッシュ通知が‘OFF’の場合は何もしない
            if (OptionSettings.Data == null || !OptionSettings.Data.m_pushStamina) return;

            // Uses the same push option flag as the other notification classes.
            string message = "使い魔たちがあなたの帰りを待っています";
            // Delays are in seconds: 86400 is 24 × 60 × 60, one day, and the others are 3, 7, 14
            // and 30 times that, matching each code's name.
            ScrambleLocalNotification.AddLocalNotification(86400, message, ScrambleLocalNotification.NotificationCode.AFTER_1DAY);
            ScrambleLocalNotification.AddLocalNotification(259200, message, ScrambleLocalNotification.NotificationCode.AFTER_3DAY);
            ScrambleLocalNotification.AddLocalNotification(604800, message, ScrambleLocalNotification.NotificationCode.AFTER_7DAY);
            ScrambleLocalNotification.AddLocalNotification(1209600, message, ScrambleLocalNotification.NotificationCode.AFTER_14DAY);
            ScrambleLocalNotification.AddLocalNotification(2592000, message, ScrambleLocalNotification.NotificationCode.AFTER_30DAY);
        }
        private static void RemoveLoginNotice()
        {
            ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.AFTER_1DAY);
            ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.AFTER_3DAY);
            ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.AFTER_7DAY);
            ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.AFTER_14DAY);
            ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.AFTER_30DAY);
        }
    }
}
