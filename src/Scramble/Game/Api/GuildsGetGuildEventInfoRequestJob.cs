/*
 * Sends a JSON POST for guild event info; ReqParam has no fields of its own. On success the
 * session is copied before the base receive handler runs. On error the body is parsed as a common
 * error header. E20101 is the one code handled here: it sets Apis.m_isNotFoundUser and aborts
 * without a dialog. All other outcomes go to the base error handler.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// ギルドイベント情報を取得する。
	/// </summary>
	[System.Serializable]
	public class GuildsGetGuildEventInfoRequestJob : AbstractApiRequestJob<GuildsGetGuildEventInfoResponse> {
		/// <summary>
		/// ギルドイベント情報のリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		public GuildsGetGuildEventInfoRequestJob(ReqParam param) :
		base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) { }

		/// <summary>
		/// リクエストURL
		/// </summary>
		private static string URL {
			get {
				return ServerURL.CreateApiURL ("api/guilds/get_event_info");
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
			// The flag is reset first, so a value from an earlier request cannot suppress the base
			// handling.
			Apis.m_isNotFoundUser = false;
			// The cast is outside the try, so a non-WWW error object throws here.
			WWW www = (WWW)error;
			CommonResponse<ErrorHnaderResponse> errorHeader;

			try {
				bool validHash;
				errorHeader =
					UnityEngine.JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(
						WWWFactory.ParseBytesToString(www, out validHash));
				errorHeader.isValidHash = validHash;
			} catch (Exception ex) {
				// An unparseable body, or a null header that throws on the isValidHash assignment,
				// gets the generic handling with the flag still false.
				base.OnErrorResponce(error);
				return;
			}

			if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null) {
				HttpManager manager = HttpManager.Instance;

				switch (errorHeader.ErrorCode) {
					case "E20101": //E20101:ユーザーが見つからない場合
						// The flag is set and the request is aborted without a dialog. The check
						// below then skips the base handler.
						Apis.m_isNotFoundUser = true;
						HttpManager.Instance.Abort();
						break;
					default:
						break;
				}
			}
			// False here for every case except E20101.
			if (!Apis.m_isNotFoundUser) {
				base.OnErrorResponce(error);
			}
		}

		/// <summary>
		/// ギルドイベント情報のリクエストパラメータ
		/// </summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
		}
	}
}
