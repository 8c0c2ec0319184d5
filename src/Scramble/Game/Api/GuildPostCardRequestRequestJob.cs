/*
 * Sends a card request for one user card id as a JSON POST to the guild card_request endpoint and
 * handles its errors. Success copies the session from the response before the base handler runs;
 * error bodies are parsed as JSON, and three specific codes show the server's message in a dialog
 * and abort HttpManager instead of reaching base error handling.
 */
using System;
using UnityEngine;
using Scramble.Lib;

namespace Scramble.Game.Api
{
	/// <summary>
	/// カード勧請
	/// </summary>
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GuildPostCardRequestRequestJob : AbstractApiRequestJob<GuildPostCardRequestResponse>
	{
		[Serializable]
		public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
		{
			[SerializeField]
			public int user_card_id;

			public ReqParam(int pCardMasterId)
			{
				this.user_card_id = pCardMasterId;
			}
		}

		private static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/guilds/card_request");
			}
		}

		public GuildPostCardRequestRequestJob(ReqParam param) : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		internal override void OnReceiveResponce(System.Object obj)
		{
			this.CopySession(obj);
			base.OnReceiveResponce(obj);
		}
		internal override void OnErrorResponce(System.Object error)
		{
			Apis.m_isNotFoundUser = false;
			// The error object must be a WWW; the cast sits outside the try block, so any other
			// type throws here.
			WWW dataWWW = (WWW)error;
			CommonResponse<ErrorHnaderResponse> error_info;
			try
			{
				bool isValidHash;
				// Any failure to parse the body hands the error to the base handler unchanged.
				error_info = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(dataWWW, out isValidHash));
				error_info.isValidHash = isValidHash;
			}
			catch(Exception) { base.OnErrorResponce(error); return; }
			// Code-specific handling needs both Message and ErrorCode; otherwise the base handler
			// deals with it.
			if (error_info != null && error_info.Message != null && error_info.ErrorCode != null)
			{
				var manager = Norberex.BaseSystem.Http.HttpManager.Instance;
				switch (error_info.ErrorCode)
				{
				case "E21207":
					ScrambleDialogUtil.Setup_NormalError(error_info.ErrorCode, error_info.Message);
					Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
					return;
				case "E21210":
					ScrambleDialogUtil.Setup_NormalError(error_info.ErrorCode, error_info.Message);
					Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
					return;
				case "E21212":
					ScrambleDialogUtil.Setup_NormalError(error_info.ErrorCode, error_info.Message);
					Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
					return;
				// This code and any code not listed fall through to the base handler.
				case "E21202":// 端末無効
				default:
					break;
				}
			}
			base.OnErrorResponce(error);
		}
	}
}
