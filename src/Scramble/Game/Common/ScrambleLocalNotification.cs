/*
 * Single entry point for adding and removing local notifications. It adds a fixed title and turns
 * a NotificationCode into the integer id passed to NotificationSystem, so each feature schedules
 * and cancels through the same code.
 */
using UnityEngine;
using Scramble.Legacy.LocalPush;

namespace Scramble.Game.Common
{
    public static class ScrambleLocalNotification
    {
        /// <summary>
        /// Each feature has its own code, and the five login reminders use consecutive values. Each
        /// feature's add and remove calls share one id that no other feature uses.
        /// </summary>
        public enum NotificationCode
        {
            /// <summary>アルカナ回復時間を知らせる通知</summary>
            RECOVER_ARCANA = 10000,
            /// <summary>寄付が可能となるまでの時間を知らせる通知</summary>
            GUILD_DONATION_INTERVAL = 20000,
            /// <summary>エーテルでの強化が可能となるまでの時間を知らせる通知</summary>
            ETHER_LIMMIT_INTERVAL = 30000,
            /// <summary>１日休むと通知される</summary>
            AFTER_1DAY = 40000,
            /// <summary>３日休むと通知される</summary>
            AFTER_3DAY = 40001,
            /// <summary>７日休むと通知される</summary>
            AFTER_7DAY = 40002,
            /// <summary>１４日休むと通知される</summary>
            AFTER_14DAY = 40003,
            /// <summary>３０日休むと通知される</summary>
            AFTER_30DAY = 40004,
        }
        
        private static readonly string NOTIFICATION_TITLE = "SERVANT of THRONES";

        public static void AddLocalNotification(int _second, string _message, NotificationCode _code)
        {
            NotificationSystem.AddLocalNotification(_second, NOTIFICATION_TITLE, _message, (int)_code);
        }
        public static void RemoveLocalNotification(NotificationCode _code)
        {
            NotificationSystem.RemoveLocalNotification((int)_code);
        }
	}
}
