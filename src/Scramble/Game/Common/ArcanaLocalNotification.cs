/*
 * Schedules the stamina-recovery local notification when the app is quit or paused and cancels it
 * on start or resume, so it is set on leaving the app and cleared on return. Nothing is scheduled
 * when the push option is off, user data is missing, or recovery is already complete.
 */
using UnityEngine;

namespace Scramble.Game.Common {
	public static class ArcanaLocalNotification {

        /// <summary>
        /// アプリ開始時に通知をキャンセルするモード
        /// </summary>
		public static void OnStart()
		{
			RemoveResumeArcanaNotice();
		}

        /// <summary>
        /// アプリ終了時に通知をセットするモード
        /// </summary>
		public static void OnQuit()
		{
			SetResumeArcanaNotice();
		}

        /// <summary>
        /// アプリ停止・再開時に通知をセットもしくはキャンセルするモード
        /// </summary>
        /// <param name="_isPause"></param>
		public static void OnPause(bool _isPause)
		{
			if (_isPause)
			{
				SetResumeArcanaNotice();
			}
			else
			{
				RemoveResumeArcanaNotice();
			}
		}
		private static void SetResumeArcanaNotice()
		{
            // プッシュ通知が‘OFF’の場合は何もしない
			if (OptionSettings.Data == null || !OptionSettings.Data.m_pushStamina) return;
			
			// ユーザーデータがnullなら何もしない
			Scramble.Game.Master.UserData userData = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserData).GetAtIdx(0) as Scramble.Game.Master.UserData;
			if (userData == null) return;
			
            // アルカナの回復時間を計算
            int secondsLeft = (int)(userData.stamina_recovered_at - Scramble.Lib.Util.UnixTime.Now.Unix);
			if(secondsLeft > 0)
			{
				ScrambleLocalNotification.AddLocalNotification(secondsLeft, "アルカナがすべて回復しました", ScrambleLocalNotification.NotificationCode.RECOVER_ARCANA);
			}
		}
		private static void RemoveResumeArcanaNotice()
		{
			ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.RECOVER_ARCANA);
		}
	}
}
