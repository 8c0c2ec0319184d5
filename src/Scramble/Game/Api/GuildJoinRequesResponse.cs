/*
 * Handles the reply to a guild join request. While the request is still waiting for approval,
 * nothing is stored. Otherwise the current user is looked up in the returned member list by id.
 * Only if the user is found is the pooled user data replaced with that member's user entry and all
 * guild info updated through GuildBase.UpdateMyGuildAllInfo.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GuildJoinRequesResponse : AbstractApiResponse
	{
		// join_status の値
		public enum eStatus
		{
			WAITING = 2,	// 申請済み・承認待ち
		}

		[SerializeField]
		public int join_status;

		[SerializeField]
		public GuildBase guild;

		[SerializeField]
		public GuildMember[] guild_members;
		
		[SerializeField]
		public GuildBoard[] guild_chats;

		[SerializeField]
		public GuildDonateData[] guild_card_requests;

		[SerializeField]
		public GuildMimicBattleChatInfo[] mimic_battles;

		[SerializeField]
		public int last_chat_id;
		
		[SerializeField]
		public string chat_token;
		
		[SerializeField]
		public GuildEventBase guild_event;

		[SerializeField]
		public GuildBoardReplayData[] battle_replays;


		public static string errorCode;
        
		public GuildJoinRequesResponse()
		{
		}

		public override void Execute()
		{
			if (join_status == (int)eStatus.WAITING)
			{
				//申請待ち
				return;
			}

			// Takes the first pooled UserData as the current user. The pool must already hold one,
			// since user_data.id is read without a null check.
			UserData user_data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;
			bool isAccessAuthority = false;
			
			if(guild_members!= null && guild_members.Length > 0)
			{
				for(int i = 0; i < guild_members.Length; i ++)
				{
					// Matching is by user id, and the loop stops at the first match.
					if(guild_members[i].user.id == user_data.id)
					{
						//ユーザー情報、ギルドのマーケットに所属してる場合のみ格納
						ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserData);
						ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, guild_members[i].user);
						isAccessAuthority = true;
						break;
					}
				}
			}

			// If the user is not among the returned members, no guild info is updated and the
			// pooled user data stays as it was.
			if(isAccessAuthority )
			{
				GuildBase.UpdateMyGuildAllInfo(guild, guild_members, guild_chats, guild_card_requests, mimic_battles, null,
					battle_replays,last_chat_id, chat_token, guild_event);
			}
		}
	}
}
