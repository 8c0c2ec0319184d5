/*
 * Appends the just-posted chat, wrapped in a one-element array, to the ChatMyLastPostData pool
 * without clearing it first.
 */
using UnityEngine;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class GuildPostChatResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public GuildBoard guild_chat = null;

		public GuildPostChatResponse() {}
		public override void Execute()
		{
			// 最後に投稿したメッセージ
			Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatMyLastPostData, new GuildBoard[] { this.guild_chat });
		}
	}
}
