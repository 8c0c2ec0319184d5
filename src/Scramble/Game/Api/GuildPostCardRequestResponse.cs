/*
 * Stores a newly created card request: ChatMyCardRequestData is cleared so it holds only this
 * request, the same request is appended to GuildDonateInfosData without clearing, and its
 * expire_at is copied onto the current user's last_card_request_expire_at. A null
 * guild_card_request changes nothing.
 */
using UnityEngine;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class GuildPostCardRequestResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public GuildDonateData guild_card_request = null;

		public static int selectCardMasterID = 0;
		public GuildPostCardRequestResponse() {}
		public override void Execute()
		{
			if (this.guild_card_request != null)
			{
				// 開始前ダイアログの表示用にキャッシュしておく
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatMyCardRequestData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatMyCardRequestData, new GuildDonateData[] { this.guild_card_request});

				// ギルドステータスでつかう
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildDonateInfosData, this.guild_card_request);

				// 前回の勧請時間更新
				UserData tUserData = GuildBase.GetMyUserData();
				tUserData.last_card_request_expire_at = this.guild_card_request.expire_at;

			}
		}
	}
}
