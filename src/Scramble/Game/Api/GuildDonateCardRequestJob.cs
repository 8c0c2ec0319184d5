/*
 * Donates cards to a guild chat request, sending the chat id and an amount. On success the
 * response replaces the pooled record of the player's own donation. It also updates the matching
 * pooled material quantity and the player's guild member daily and weekly totals, and replaces
 * pooled user data. The listed donation error codes show a normal error dialog and abort the HTTP
 * manager. Other codes and unreadable error bodies go to the base handler. Unlike the mimic battle
 * and chat jobs, success does not call CopySession.
 */
using System ;
using System.Linq ;
using System.Collections.Generic ;
using UnityEngine ;
using Scramble.Lib.Api ;
using Scramble.Game.Master ;
using Norberex.BaseSystem.Http ;

namespace Scramble.Game.Api {
	
	[Serializable]
	public class GuildDonateCardRequestJob : AbstractApiRequestJob<GuildDonateCardResponse> {
		
		[Serializable]
		new public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>
			/// Both fields are serialized under these exact names as the JSON keys.
			/// </summary>
			[SerializeField] public int guild_chat_id;
			[SerializeField] public int amount;

			public ReqParam(int pGuildChatId, int pAmount) {
				this.guild_chat_id = pGuildChatId ;
				this.amount = pAmount ;
			}
		}

		static Dictionary<string, int> dps;

		private static string URL{
			get{ return ServerURL.CreateApiURL("api/guilds/card_donation") ; }
		}
		
		public GuildDonateCardRequestJob(GuildDonateCardRequestJob.ReqParam param)
			: base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}
		
		internal override void OnErrorResponce (System.Object error) {
			// The shared flag is reset before any branch, including the parse-failure and base
			// fallback paths.
			Apis.m_isNotFoundUser = false ;
			var hc = (WWW)error;
			
			CommonResponse<ErrorHnaderResponse> response;
			
			// 不明なエラー
			try {
				bool isValid;
				string str = WWWFactory.ParseBytesToString(hc, out isValid);
				response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(str);
				response.isValidHash = isValid;
			} catch (Exception) {
				base.OnErrorResponce(error);
				return;
			}
			
			// All three conditions must hold before the codes are inspected; a partial error body
			// goes straight to base handling.
			if (response != null && response.Message != null && response.ErrorCode != null) {
				HttpManager httpMgr = HttpManager.Instance;
				switch (response.ErrorCode){
					case "E21207":  // 寄付できない時間です
					case "E21217":  // 素材を保持していない
					case "E21206":  // 寄付リクエストのユーザが存在しない
					case "E21213":  // 素材不足
					case "E21219":  // 一度に寄付できる素材数超える
					case "E21218":  // 素材の日付寄付限界数超える
					case "E21236":  // 寄付できない文言と同じ
                        ScrambleDialogUtil.Setup_NormalError(response.ErrorCode, response.Message);
						HttpManager.Instance.Abort();
						return;

					// This code is handled exactly like the group above: dialog, abort, return
					// without base handling.
					case "E21215":  // ギルドを脱退しているため、寄付できない時間がある

						ScrambleDialogUtil.Setup_NormalError(response.ErrorCode, response.Message);
						HttpManager.Instance.Abort();
						return;
				}
			}
			
			base.OnErrorResponce(error);
		}
	}

	[Serializable]
	public class GuildDonateCardResponse : AbstractApiResponse
	{
		[SerializeField] public GuildDonateResultData user_card_donation;
		[SerializeField] public UserData user;
		public static string errorCode;

		/// <summary>
		/// Execute is overridden without calling base, so only the fields handled here reach the
		/// pool.
		/// </summary>
		public override void Execute ()
		{	
			if (user_card_donation != null)
			{
				// Clearing before AddData leaves exactly one entry of this type, the latest
				// donation result.
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChatMyCardDonateData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChatMyCardDonateData, new GuildDonateResultData[] { user_card_donation });
				if (user_card_donation != null && user_card_donation.user_material != null)
				{
					var matList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserMaterialData).GetDataAll<UserMaterialData>();
					// A pooled material matches only when id, card_id and type all agree. For
					// example, a returned material with id 5, card_id 12 and type 1 updates only a
					// pooled item with that same triple. If nothing matches, no local quantity
					// changes.
					var targetMat = matList.FirstOrDefault(item => item.id == user_card_donation.user_material.id && item.card_id == user_card_donation.user_material.card_id && item.type == user_card_donation.user_material.type);
					if (targetMat != null)
					{	
						targetMat.quantity = user_card_donation.user_material.quantity;
					}
                    // The totals are copied only when user_material is present. GetMyGuildMember
                    // is called once for each assignment.
                    GuildBase.GetMyGuildMember().donation_amount_today = user_card_donation.donation_amount_today ;
                    GuildBase.GetMyGuildMember().donation_amount_weekly = user_card_donation.donation_amount_weekly ;
				}
			}
			// user is checked separately, so user data is refreshed even when the response has no
			// donation record.
			if (user != null)
			{
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UserData, user);
			}
		}
	}
}
