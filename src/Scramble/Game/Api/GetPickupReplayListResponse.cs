/*
 * Replaces the pooled pickup replay list and records next_update_at as the update time in the
 * device's replay view data.
 */
namespace Scramble.Game.Api
{
    using System;
    using UnityEngine;

    using Scramble.Lib.Device;
    using Scramble.Lib.Util;
    using Scramble.Lib.Api;
    using Scramble.Game.Master;

    [Serializable]
    public class GetPickupReplayListResponse : AbstractApiResponse
    {
        public PickupReplayData[] pickup_replay_list;
        public long next_update_at;

        /// <summary>
        /// next_update_at is a Unix time, converted to DateTime by UnixTime.FromUnixTime.
        /// </summary>
        public DateTime Next_Update_At
        {
            get{ return UnixTime.FromUnixTime( this.next_update_at ); }
        }
        
        /// <summary>
        /// The replay view data is loaded before m_updateTime is set and saved, so the save starts
        /// from the stored state.
        /// </summary>
        public override void Execute()
        {
            ServerDataPool sd = ServerDataPool.Instance;
            sd.Clear (ServerDataPool.eDataType.PickupReplayData);
            sd.AddData (ServerDataPool.eDataType.PickupReplayData, pickup_replay_list);
            

			// バトルリプレイ情報の読み込み
			DeviceManager.LoadReplayViewData();
			// 状態管理変数に今回の取得情報を反映
			DeviceManager.replayViewData.m_updateTime = this.next_update_at;
			// バトルリプレイ情報の保存
			DeviceManager.SaveReplayViewData();
        }
    }
}
