/*
 * Schedules a local notification for when the next ether power-up becomes available. It cancels
 * that notification on start or resume and schedules it again on quit or pause. Nothing is set
 * when the push option is off, user data is missing, or isEtherPowerUpOK is already true.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Lib.Util;

namespace Scramble.Game.Common {
	public static class EtherLocalNotification {

        /// <summary>
        /// 起動時
        /// </summary>
		public static void OnStart()
		{
            RemoveEtherNotice();
		}

        /// <summary>
        /// 終了時
        /// </summary>
		public static void OnQuit()
		{
            SetEtherNotice();
        }

        /// <summary>
        /// ポーズ／再開時
        /// </summary>
        /// <param name="_isPause"></param>
		public static void OnPause(bool _isPause)
		{
			if (_isPause)
			{
				SetEtherNotice();
			}
			else
			{
				RemoveEtherNotice();
			}
		}

        /// <summary>
        /// ローカルプッシュ通知のセット
        /// </summary>
		private static void SetEtherNotice()
		{
            // プッシュ通知が‘OFF’の場合は何もしない
            if (OptionSettings.Data == null || !OptionSettings.Data.m_pushStamina) return;

            // ユーザーデータがnullなら何もしない
            Scramble.Game.Master.UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as Scramble.Game.Master.UserData;
            if (userData == null || userData.isEtherPowerUpOK) return;

            // エーテルでの強化が可能になるまでの時間を計算
            System.TimeSpan spanFromServer = UnixTime.FromUnixTime(userData.next_ether_powerup_at) - UnixTime.DateTimeNow;

            // next_ether_powerup_at is converted from Unix time and compared with now. 120.9
            // seconds left truncates to 120, and a time already passed gives zero or less, so
            // nothing is scheduled.
            int secondsLeft = (int)spanFromServer.TotalSeconds;
			if (secondsLeft > 0)
			{
				ScrambleLocalNotification.AddLocalNotification(secondsLeft, "エーテルでの強化が可能になりました", ScrambleLocalNotification.NotificationCode.ETHER_LIMMIT_INTERVAL);
			}
		}
        
        /// <summary>
        /// ローカルプッシュ通知の削除
        /// </summary>
		private static void RemoveEtherNotice()
		{
			ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.ETHER_LIMMIT_INTERVAL);
		}
	}
}
