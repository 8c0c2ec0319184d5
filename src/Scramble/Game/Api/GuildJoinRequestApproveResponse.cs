/*
 * Replaces the pooled guild member data with the member list from the approval reply.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GuildJoinRequestApproveResponse : AbstractApiResponse
	{
		[SerializeField]
		public GuildMember[] guild_members;
	
		public GuildJoinRequestApproveResponse()
		{
		}
		
		/// <summary>
		/// A null or empty guild_members leaves the previous member data in place instead of
		/// clearing it.
		/// </summary>
		public override void Execute()
		{
			// ギルドのメンバー情報を新たに取得する.
			if(guild_members != null && guild_members.Length > 0)
			{
				//ギルドメンバー情報
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildMembersData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildMembersData, guild_members);
			}
		}
	}
}
