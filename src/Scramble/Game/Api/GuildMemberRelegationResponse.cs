/*
 * After a demotion call, the response's guild member list replaces the pooled GuildMembersData.
 */
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// 指定したギルドメンバーを下位ランクに降格させるAPIのレスポンス
	/// </summary>
	[System.Serializable]
	public class GuildMemberRelegationResponse : AbstractApiResponse {
		//ギルド
		[SerializeField]
		public GuildMember[] guild_members;

		/// <summary>
		/// 指定したギルドメンバーを下位ランクに降格させるAPIのレスポンス
		/// </summary>
		public GuildMemberRelegationResponse() { }

		/// <summary>
		/// praramを流し込んだ後に
		/// 必要な動き
		/// </summary>
		public override void Execute ()
		{
			//サーバーから受け取ったデータ領域のクリア
			ServerDataPool.Instance.Clear (ServerDataPool.eDataType.GuildMembersData);
			// The pool was cleared above regardless, so a null list leaves it empty rather than
			// stale.
			if (guild_members != null) {
				ServerDataPool.Instance.AddData (ServerDataPool.eDataType.GuildMembersData, guild_members);
			}
		}
	}
}
