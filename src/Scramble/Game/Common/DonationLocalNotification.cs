/*
 * Schedules a local notification for when the player's guild donation request becomes available
 * again, and cancels it on start or resume. The expiry time comes from the pooled guild donation
 * list when that list has an entry for the current user. A future expiry is also saved as JSON in
 * local storage, so a later call can still schedule the notification when the list has no such
 * entry. An expired or missing time deletes the saved copy and schedules nothing.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System;
using UnityEngine;

namespace Scramble.Game.Common
{
    public static class DonationLocalNotification
    {
        private static readonly string DONATION_SAVE_KEY = "LOCAL_PUSH_DONATION";

        /// <summary>
        /// Marked Serializable with a public field so Unity's JsonUtility can write and read
        /// m_donationExpiredAt, the expiry in Unix seconds.
        /// </summary>
        [Serializable]
        public struct DonationData
        {
            public long m_donationExpiredAt;
            public DonationData(long dominationExpiredAt) {
                this.m_donationExpiredAt = dominationExpiredAt;
            }
        }
        
        public static void OnStart()
        {
            RemoveDonationNotice();
        }
        public static void OnQuit()
        {
            SetDonationNotice();
        }
        public static void OnPause(bool _isPause)
        {
            if (_isPause)
            {
                SetDonationNotice();
            }
            else
            {
                RemoveDonationNotice();
            }
        }
        private static void SetDonationNotice()
        {
            // プッシュ通知が‘OFF’の場合は何もしない
            if (OptionSettings.Data == null || !OptionSettings.Data.m_pushStamina) return;

            // ユーザーデータが無い場合は何もしない
            UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
            if (userData == null) return;

            // ギルドに所属していない場合は何もしない
            if (!userData.IsJoinedGuild()) return;

            // 保持しているギルド情報から自分の寄付情報を参照する
            MultiDataList guildDonateInfos = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildDonateInfosData) as MultiDataList;
            GuildDonateData GuildDonationData = null;
            if (guildDonateInfos != null)
            {
                // The predicate picks the entry whose user_id equals the current user's id as
                // returned by GuildBase.
                GuildDonationData = guildDonateInfos.GetData<GuildDonateData>(delegate (AbstractData obj) {
                    GuildDonateData guildInfo = obj as GuildDonateData;
                    return guildInfo.user_id == GuildBase.GetMyUserData().id;
                });
            }
            
            TimeSpan spanFromServer;
            
            // 寄付情報がある場合はサーバから配布された時間を参照する
            if (GuildDonationData != null)
            {
                // Only a future expiry is saved, so the stored value was always still pending when
                // it was written.
                spanFromServer = UnixTime.FromUnixTime(GuildDonationData.expire_at) - UnixTime.DateTimeNow;
                if(spanFromServer > TimeSpan.Zero)
                {
                    // ローカルプッシュ用にデータを保存
                    SaveDominationData(GuildDonationData.expire_at);
                }
            }
            // 寄付情報がなければ保存してあるローカルプッシュ用のデータを参照する
            else
            {
                // LoadDonationData returns 0, the Unix epoch, when nothing is saved. The span is
                // then negative, and the check below deletes the key and returns.
                spanFromServer = UnixTime.FromUnixTime(LoadDonationData()) - UnixTime.DateTimeNow;
            }

            // 寄付可能時間を過ぎている場合は処理を抜ける
            if (spanFromServer <= TimeSpan.Zero)
            {
                DeleteDonationData();
                return;
            }

            // The cast truncates toward zero: 3600.7 seconds left schedules at 3600, and a span
            // under one second gives 0, which schedules nothing.
            int secondsLeft = (int)spanFromServer.TotalSeconds;
            
            if (secondsLeft > 0)
            {
                ScrambleLocalNotification.AddLocalNotification(secondsLeft, "寄付のリクエストが可能になりました", ScrambleLocalNotification.NotificationCode.GUILD_DONATION_INTERVAL);
            }
        }
        private static void RemoveDonationNotice()
        {
            ScrambleLocalNotification.RemoveLocalNotification(ScrambleLocalNotification.NotificationCode.GUILD_DONATION_INTERVAL);
        }
        
        private static long LoadDonationData() {
            string data = LocalSetting.SettingOnStrage.instance.GetValue(DONATION_SAVE_KEY);

            // An absent or empty stored string counts as no saved expiry.
            if (data == null || data.Length == 0)
            {
                return 0;
            }

            DonationData donationData = JsonUtility.FromJson<DonationLocalNotification.DonationData>(data);
            return donationData.m_donationExpiredAt;
        }
        private static void SaveDominationData(long expiredAt) {
            DonationData donationData = new DonationData(expiredAt);
            string data = JsonUtility.ToJson(donationData);

            LocalSetting.SettingOnStrage.instance.SetValue(DONATION_SAVE_KEY, data);
        }
        private static void DeleteDonationData() {
            LocalSetting.SettingOnStrage.instance.DeleteValue(DONATION_SAVE_KEY);
        }
    }
}
