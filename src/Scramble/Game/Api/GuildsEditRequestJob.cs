/*
 * Sends a JSON POST that edits guild data, using GuildsCreateRequestJob.ReqParam as the body.
 * There is no receive override here, so unlike the other jobs no CopySession call is made before
 * the base handler. On error the body is parsed as a common error header. Three listed codes show
 * a dialog and abort the HttpManager. E21202, other codes and parse failures go to the base error
 * handler.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api {
	/// <summary>
	/// ギルドデータを編集のリクエスト
	/// </summary>
	[System.Serializable]
	public class GuildsEditRequestJob : AbstractApiRequestJob<GuildsEditResponse> {

		/// <summary>
		/// ギルドデータを編集のリクエスト
		/// </summary>
		/// <param name="param">リクエストパラメータ</param>
		public GuildsEditRequestJob(GuildsCreateRequestJob.ReqParam param) :
		base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) { }

		/// <summary>
		/// リクエストURL
		/// </summary>
		private static string URL {
			get {
				return ServerURL.CreateApiURL ("api/guilds/edit");
			}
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
				// An unparseable body, or a null header that throws on the isValidHash assignment,
				// gets the generic handling.
				base.OnErrorResponce(error);
				return;
			}

			if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
			{
				HttpManager manager = HttpManager.Instance;

				switch (errorHeader.ErrorCode)
				{
					case "E21232":
					case "E20102":
					case "E21207":
						// The dialog replaces the generic handling, and the return skips the base
						// handler.
						ScrambleDialogUtil.Setup_NormalError(errorHeader.ErrorCode, errorHeader.Message, null, null);
						HttpManager.Instance.Abort();
						return;
					// E21202 breaks like the default case and reaches the base handler.
					case "E21202":
						break;
					default:
						break;
				}
			}
			base.OnErrorResponce(error);
		}
	}
}
