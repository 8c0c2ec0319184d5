/*
 * Applies a guild chat poll result to the shared ServerDataPool singleton and to static change
 * times on GuildBase. Execute works in a fixed order: new chat posts, then refresh_info (guild
 * record, member list, edits to known card requests), then expiry updates to cached chat posts,
 * then the full card request list, mimic battles and replays. Each section runs only when its data
 * is present and, for arrays, non-empty, so an empty array leaves pooled data as it was. The full
 * guild_card_requests list clears the donate pool after refresh_info has edited it, so that list
 * wins when both are sent.
 */
using UnityEngine;
using Scramble.Lib;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
	[System.Serializable]
	public class GuildGetRecentChatResponse : Scramble.Lib.Api.AbstractApiResponse
	{
		[SerializeField]
		public GuildBoard[] guild_chats = null;

		[SerializeField]
		public GuildUpdateData refresh_info = null;

		[SerializeField]
		public GuildUpdateData expire_info = null;

		[SerializeField]
		public GuildDonateData[] guild_card_requests = null;

		[SerializeField]
		public GuildMimicBattleChatInfo[] mimic_battles = null;

		[SerializeField]
		public GuildBoardReplayData[] guildBoardReplays = null;

		public GuildGetRecentChatResponse() {}
		public override void Execute()
		{
			if (this.guild_chats != null && this.guild_chats.Length > 0)
			{
				// 新規に受けとったチャットデータを表示未表示データプールにいれておく
				System.Collections.Generic.List<GuildBoard> tList = new System.Collections.Generic.List<GuildBoard>(this.guild_chats);
				// Entries with a negative user_id are dropped here, so user_id -1 is removed while
				// 0 and above are kept.
				tList = tList.FindAll((GuildBoard obj) => { return obj.user_id >= 0; });	// システム発言以外
				Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatNotShowedBoardData, this.guild_chats);// システムも含む
				Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatNotShowedBoardData, tList.ToArray());
			}

			if (this.refresh_info != null)
			{
				// The guild record is replaced only when IsGuildDataValid passes; clearing first
				// keeps a single guild entry in the pool rather than adding to the old one.
				if (this.refresh_info.guild != null && this.refresh_info.guild.IsGuildDataValid())// ギルド情報
				{
					Scramble.Lib.Api.ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildSelfData);
					Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildSelfData, this.refresh_info.guild);
					GuildBase.lastGuildBaseChangedTime = Time.time;// 更新日付を記録する
				}

				// A missing or empty member array leaves the pooled members and member_count
				// untouched.
				if (this.refresh_info.guild_members != null && this.refresh_info.guild_members.Length > 0)// メンバー情報（参加メンバー）
				{
					Scramble.Lib.Api.ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildMembersData);
					Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildMembersData, this.refresh_info.guild_members);
					GuildBase.lastGuildMembersChangedTime = Time.time;// 更新日付を記録する

					// ギルドの人数が変わる場合は基本情報に通知する
					GuildBase base_info = GuildBase.GetMyGuildInfo();
					if (base_info != null)
					{
						// Example: cached member_count 10 with 11 members received bumps
						// lastGuildBaseChangedTime, while 10 received leaves it; member_count is
						// set to the new length either way.
						if (base_info.member_count != this.refresh_info.guild_members.Length)
						{
							GuildBase.lastGuildBaseChangedTime = Time.time;
						}
						base_info.member_count = this.refresh_info.guild_members.Length;
					}
				}

				if (this.refresh_info.guild_card_requests != null && this.refresh_info.guild_card_requests.Length > 0)// カード勧請
				{
					// endtime expire statusいれかえーの
					MultiDataList tDonationList = Scramble.Lib.Api.ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GuildDonateInfosData) as MultiDataList;
					int tDonationLen = tDonationList.GetCount();
					// Donate entries are keyed by the request id's string form, so id 7 is looked
					// up as "7".
					System.Collections.Generic.Dictionary<string, AbstractData> tDic = tDonationList.GetDataDictionaryRef();
					for (int i=0; i < this.refresh_info.guild_card_requests.Length; ++i)
					{
						GuildDonateData donate = this.refresh_info.guild_card_requests[i];
						if (donate == null)
						{
							continue;
						}
						// Only ids already held are overwritten with the new object; null entries
						// are skipped and unknown ids are not added.
						if (tDic.ContainsKey(donate.id.ToString()))
						{
							tDic[donate.id.ToString()] = donate;
						}
					}

					GuildDonateData[] arrtmp = new GuildDonateData[tDonationLen];
					tDic.Values.CopyTo(arrtmp, 0);
				}
			}

			if (this.expire_info != null && this.expire_info.guild_chats != null)// チャット
			{
				// endtime expire statusいれかえーの

				MultiDataList tChatList = Scramble.Lib.Api.ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ChatBoardData) as MultiDataList;
				// Expiry updates need cached chat posts to apply to; with no chat pool or an empty
				// one this block is skipped.
				if (tChatList != null && tChatList.GetCount() > 0)
				{
					System.Collections.Generic.Dictionary<string, AbstractData> tDic = tChatList.GetDataDictionaryRef();
					int tCount = tChatList.GetCount();
					for (int i=0; i < this.expire_info.guild_chats.Length; ++i)
					{
						GuildBoard guildBoad = this.expire_info.guild_chats[i];
						if (guildBoad == null)
						{
							continue;
						}

						string tStrID = guildBoad.id.ToString();
						if (tDic.ContainsKey(tStrID))
						{
							GuildBoard cachedBoard = tDic[tStrID] as GuildBoard;
							// Ids not already cached are ignored, and the dictionary keeps its
							// existing GuildBoard object rather than the received one.
							cachedBoard.Clone(guildBoad);//cloneで期限切れの情報を更新
						}
					}

					GuildBoard[] arrRet = new GuildBoard[tCount];
					tDic.Values.CopyTo(arrRet, 0);
				}
			}

			// 今回はギルド勧請全部
			if (this.guild_card_requests != null && this.guild_card_requests.Length > 0)
			{
				// Unlike refresh_info, this list replaces every pooled card request, including
				// ones edited earlier in this call.
				Scramble.Lib.Api.ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildDonateInfosData);
				Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildDonateInfosData, this.guild_card_requests);

				// 勧請のカード在庫情報で自分のカード在庫情報を書き換えーる
				int tUserID = GuildBase.GetMyUserData().id;
				for (int i=0; i < this.guild_card_requests.Length; ++i)
				{
					// Only requests whose user_material belongs to the current user's id update
					// the local card stock; null user_material is skipped.
					if (this.guild_card_requests[i].user_material != null && this.guild_card_requests[i].user_material.user_id == tUserID)
					{
						GuildBase.UpdateMyCardMaterial(this.guild_card_requests[i].user_material);
					}
				}
			}

			// 麻呂バトルがあったら
			if (this.mimic_battles != null && this.mimic_battles.Length > 0)
			{
				// Mimic battles and replays are replaced as a whole, but only when the new array
				// is non-empty.
				Scramble.Lib.Api.ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatMimicBattleInfos);
				Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatMimicBattleInfos, this.mimic_battles);
			}

			if (guildBoardReplays != null && guildBoardReplays.Length > 0)
			{
				Scramble.Lib.Api.ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GuildBoardReplayData);
				Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GuildBoardReplayData, guildBoardReplays);
			}
		}
	}
}
