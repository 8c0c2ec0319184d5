/*
 * Sends a JSON POST that creates a guild from the fields in ReqParam. GuildsEditRequestJob reuses
 * the same ReqParam. On success the session is copied before the base receive handler runs. On
 * error the body is parsed as a common error header. Three listed codes show a dialog and abort
 * the HttpManager. Every other code, including E21201, goes to the base error handler.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// ギルドを新規作成するAPIのリクエスト
	/// </summary>
	[System.Serializable]
	public class GuildsCreateRequestJob : AbstractApiRequestJob<GuildsCreateResponse> {

		/// <summary>
		/// ギルドを新規作成するAPIのリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		public GuildsCreateRequestJob(ReqParam param) :
		base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) { }

		/// <summary>
		/// リクエストURL
		/// </summary>
		private static string URL {
			get {
				return ServerURL.CreateApiURL ("api/guilds/create");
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
				// Parse failures, including a null header that makes the isValidHash assignment
				// throw, use the generic handling.
				base.OnErrorResponce(error);
				return;
			}

			if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
			{
				HttpManager manager = HttpManager.Instance;

				switch (errorHeader.ErrorCode)
				{
					case "E20104":
					case "E20102":
					case "E21232":
                        // The server's message is shown and the request is aborted. The return
                        // keeps the base handler from reacting as well.
                        ScrambleDialogUtil.Setup_NormalError(errorHeader.ErrorCode, errorHeader.Message, null, null);
						HttpManager.Instance.Abort();
						return;
					// E21201 breaks out just like the default case, so it also reaches the base
					// handler.
					case "E21201":
						break;
					default:
						break;
				}
			}
			base.OnErrorResponce(error);
		}

		/// <summary>
		/// ギルドを新規作成するリクエストパラメータ
		/// </summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>
			/// ReqParam has no constructor, so any field the caller does not set is sent with its
			/// default value: null for strings and 0 for ints.
			/// </summary>
			[SerializeField]
			public string nativeSessionId;
			[SerializeField]
			public string name;
			[SerializeField]
			public int emblem_id;
			[SerializeField]
			public int activity_type;
			[SerializeField]
			public int need_lower_ranking_point;
			[SerializeField]
			public string description;
			[SerializeField]
			public int guild_location_id;
			[SerializeField]
			public int approval_type;
		}
	}
}
