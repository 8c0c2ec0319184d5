/*
 * Applies a guild-creation result to the client pools. It looks for the current pooled user among
 * the returned members; on a match, that member's user record replaces the pooled UserData. The
 * whole of the player's guild info is then updated, but only if the guild passes IsGuildDataValid
 * and the user was found.
 */
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// ギルドを新規作成するAPIのレスポンス
	/// </summary>
	[System.Serializable]
	public class GuildsCreateResponse : AbstractApiResponse {
		[SerializeField]
		public GuildBase guild;
		[SerializeField]
		public GuildMember[] guild_members;
		[SerializeField]
		public GuildBoard[] guild_chats;
		[SerializeField]
		public GuildDonateData[] guild_card_requests;
		[SerializeField]
		public int last_chat_id;
		[SerializeField]
		public string chat_token;
		[SerializeField]
		public GuildEventBase guild_event;

		/// <summary>
		/// ギルドを新規作成するAPIのレスポンス
		/// </summary>
		public GuildsCreateResponse() { 
        }

		/// <summary>
		/// praramを流し込んだ後に
		/// </summary>
		public override void Execute ()
		{
			// The current user must be present at index 0 of the pooled UserData list, because its
			// id is read below without a check.
			UserData user = ServerDataPool.Instance.GetList (ServerDataPool.eDataType.UserData).GetAtIdx (0) as UserData;
			bool isUserMatchInMemberList = false;
			if (guild_members != null && guild_members.Length > 0) {
				for (int i = 0; i < guild_members.Length; i++) {
					// The match is by user id. For example, with member user ids 5 and 8 and a
					// pooled id of 8, the loop stops at index 1 and that member's user becomes the
					// pooled UserData.
					if (guild_members[i].user.id == user.id) {
						ServerDataPool.Instance.Clear (ServerDataPool.eDataType.UserData);
						ServerDataPool.Instance.AddData (ServerDataPool.eDataType.UserData, guild_members[i].user);
						isUserMatchInMemberList = true;
						break;
					}
				}
			}

			// All three conditions must hold. With a valid guild but no matching member, neither
			// the user pool nor the guild info changes.
			if (guild != null && guild.IsGuildDataValid() && isUserMatchInMemberList) {
				//ギル情報を更新
				GuildBase.UpdateMyGuildAllInfo (guild, guild_members, guild_chats, guild_card_requests, null, null, null, last_chat_id, chat_token, guild_event);
			} else {
			}
		}
	}
}
