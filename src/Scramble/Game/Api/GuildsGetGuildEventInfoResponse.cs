/*
 * Bundles the event, its condition, the member ranks and the entered-guild count into a single
 * GuildEventInfo, which replaces the pooled GuildEventInfo. This only happens when the response
 * carries an event.
 */
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// ギルドイベント情報を取得するAPIのレスポンス
	/// </summary>
	[System.Serializable]
	public class GuildsGetGuildEventInfoResponse : AbstractApiResponse {
		//ギルドイベントベース
		[SerializeField]
		public GuildEventBase guild_event;
		[SerializeField]
		public GuildEventCondition guild_event_condition;
		[SerializeField]
		public GuildMemberRank[] guild_member_ranks;
		[SerializeField]
		public int enter_guilds_count;

		/// <summary>
		/// ギルドイベント情報を取得するAPIのレスポンス
		/// </summary>
		public GuildsGetGuildEventInfoResponse() { }

		/// <summary>
		/// praramを流し込んだ後に
		/// 必要な動き
		/// </summary>
		public override void Execute () {
			//サーバーから受け取ったデータ領域のクリア
			if (guild_event != null) {
				ServerDataPool.Instance.Clear (ServerDataPool.eDataType.GuildEventInfo);
				// The other three fields are passed as received, so a null condition or rank array
				// still ends up in the GuildEventInfo. When guild_event is null the pool is not
				// touched, so any earlier event info stays.
				ServerDataPool.Instance.AddData (ServerDataPool.eDataType.GuildEventInfo, new GuildEventInfo (guild_event, guild_event_condition, guild_member_ranks, enter_guilds_count));
			} else {
			}
		}
	}
}
