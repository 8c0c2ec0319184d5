/*
 * Guild event schedule and its achievement reward tiers. GetEventTimeStatus maps the server clock
 * onto announcement, battle, bonus and next-event phases, using timestamps stored in seconds.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
	[Serializable]
    public class GuildEventBase : IdMatchData
	{
		public int event_type;
		public string name;
		public string description;
		public string note;
		public string image_url;
		public int event_reward_id;
		public long started_at;
		public long finished_at;
		public long announcement_started_at;	//アナウンス期間
        public long announcement_finished_at;	
        public long next_event_started_at;	//次イベントはいつから起ころうとしているのか

        /// <summary>
        /// 該当ギルドイベントのAssetBundle名称を取得する
        /// </summary>
        /// <returns></returns>
        public string GetEventImageAssetBundleName()
        {
            // The asset bundle name is image_url under the singleassets/ prefix, so "img" gives
            // "singleassets/img".
            return "singleassets/" + image_url;
        }

		public GuildEventTimeStatus GetEventTimeStatus()
		{
			// The stored timestamps are multiplied by 1000 below so they compare in the same unit
			// as this server clock value.
			long nowTime = (long)ServerSyncTimeUtil.GetNowUtcTime_Server();

			// Example with announcement 100..500, start 200 and finish 300: now 150000 gives
			// Ready, 250000 gives BattleTime and 400000 gives GetBonusTime. The bounds are
			// inclusive, so a now equal to announcement_finished_at*1000 still lands in this
			// branch.
			if (nowTime >= announcement_started_at*1000 && nowTime <= announcement_finished_at*1000)
			{   
				if (nowTime < started_at * 1000)
				{   // アナウンス以降、バトルの前
					return GuildEventTimeStatus.Ready;
				}
				else if(nowTime >= started_at * 1000 && nowTime <= finished_at * 1000)
				{  // バトルの最中
					return GuildEventTimeStatus.BattleTime;
				}
				else
				{   // バトルの後、アナウンス終了まで
                    return GuildEventTimeStatus.GetBonusTime;
				}			
			}
			else if(nowTime >= announcement_finished_at*1000)
			{	//  アナウンスの後

				// Compared in seconds without scaling. A next start at or before the announcement
				// end counts as no next event and gives BonusFinshed.
				if(next_event_started_at > announcement_finished_at)
				{   // これまでのイベントに加えて、次がある場合
					if (nowTime > next_event_started_at * 1000)
					{   // 次がイベント開始した後
						return GuildEventTimeStatus.NextStart;
					}
					else
					{   // 次イベント発表から受取完了まで
						return GuildEventTimeStatus.ReadyForNext;
					}
				}
				else
				{   // これまでのイベントのみの場合
                    return GuildEventTimeStatus.BonusFinshed;
				}
			}
			else
			{   // 該当なし
				return GuildEventTimeStatus.None;
			}
			
		}
       
	}

	[Serializable]
	public class GuildEventAchievementReward : IdMatchData
	{
		public int event_reward_id;
		public string description;
		public int phase;
		public int lower_point;
		public int upper_point;
		public int treasure_box_id;
	}


}
