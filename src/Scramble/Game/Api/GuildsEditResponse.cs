/*
 * After an edit, the returned guild replaces the pooled GuildSelfData. A null guild leaves the
 * existing data in place.
 */
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// ギルドデータを編集のレスポンス
	/// </summary>
	[System.Serializable]
	public class GuildsEditResponse : AbstractApiResponse {	
		[SerializeField]
		public GuildBase guild;

		/// <summary>
		/// ギルドデータを編集のレスポンス
		/// </summary>
		public GuildsEditResponse() { }

		/// <summary>
		/// praramを流し込んだ後に
		/// 必要な動き
		/// </summary>
		public override void Execute ()
		{
			if (guild != null) {
				// Clear comes before AddData so the slot holds only the edited guild.
				ServerDataPool.Instance.Clear (ServerDataPool.eDataType.GuildSelfData);
				ServerDataPool.Instance.AddData (ServerDataPool.eDataType.GuildSelfData, guild);
			}
		}
	}
}
