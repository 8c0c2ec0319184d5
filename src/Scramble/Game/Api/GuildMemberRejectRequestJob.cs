/*
 * Sends a JSON POST that removes the guild member whose id is in ReqParam from the guild. On
 * success the session is copied before the base receive handler runs. On error the body is parsed
 * as a common error header. Four listed codes show a dialog and abort the HttpManager. Any other
 * outcome goes to the base error handler.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// 指定したギルドメンバーを追放するAPIのリクエスト
	/// </summary>
	[System.Serializable]
	public class GuildMemberRejectRequestJob : AbstractApiRequestJob<GuildMemberRejectResponse> {

		/// <summary>
		/// 指定したギルドメンバーを追放するAPIのリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		public GuildMemberRejectRequestJob(ReqParam param) :
		base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) { }

		/// <summary>
		/// リクエストURL
		/// </summary>
		private static string URL {
			get {
				return ServerURL.CreateApiURL ("api/guilds/member_reject");
			}
		}

		/// <summary>
		/// レスポンス受信時の処理
		/// </summary>
		internal override void OnReceiveResponce (object obj)
		{
			// The session is copied before the shared receive logic runs.
			CopySession (obj);
			base.OnReceiveResponce (obj);
		}

		/// <summary>
		/// レスポンスエラー時の処理
		/// </summary>
		internal override void OnErrorResponce (object error)
		{
			// The flag is reset here, but no code in this handler sets it again.
			Apis.m_isNotFoundUser = false;
			// The cast is outside the try, so a non-WWW error object throws here.
			WWW www = (WWW)error;
			CommonResponse<ErrorHnaderResponse> errorHeader;

			try
			{
				bool validHash;
				errorHeader =
					UnityEngine.JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(
						WWWFactory.ParseBytesToString(www, out validHash));
				errorHeader.isValidHash = validHash;
			}
			catch (Exception ex)
			{
				// Parse failures, or a null header that throws on the isValidHash assignment, use
				// the generic error handling.
				base.OnErrorResponce(error);
				return;
			}

			if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
			{
				HttpManager manager = HttpManager.Instance;

				switch (errorHeader.ErrorCode)
				{
					//ダイアログ&中断
					case "E21207":
					case "E21206":
					case "E21209":
					case "E21235":
						// The dialog shows the server's message and the request is aborted. The
						// return skips the base handler.
						ScrambleDialogUtil.Setup_NormalError(errorHeader.ErrorCode, errorHeader.Message, null, null);
						HttpManager.Instance.Abort();
						return;

					default:
						break;
				}
			}
			// Reached for unlisted codes or when the header lacks a message or code.
			base.OnErrorResponce(error);
		}

		/// <summary>
		/// 指定したギルドメンバーを追放するリクエストパラメータ
		/// </summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>
			/// The id of the guild member to remove, sent as the JSON field guild_member_id.
			/// </summary>
			[SerializeField]
			public int guild_member_id;

			/// <summary>
			/// 指定したギルドメンバーを追放するリクエストパラメータ
			/// </summary>
			public ReqParam (int pGuild_member_id) {
				guild_member_id = pGuild_member_id;
			}
		}
	}
}
