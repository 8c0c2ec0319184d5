/*
 * Posts chat text as a JSON POST to the guild post_chat endpoint, copying the session on success.
 * Error bodies are parsed as JSON; the two codes grouped first show the server message in a dialog
 * and abort HttpManager, and every other code, or an unparsable body, goes to the base error
 * handler.
 */
using System;
using UnityEngine;
using Scramble.Lib;
using UnityEngine.SocialPlatforms;
/// <summary>
/// ギルドチャット投稿
/// </summary>
namespace Scramble.Game.Api
{
	using Scramble.Lib.Api;
	using Scramble.Game.Master;

	[Serializable]
	public class GuildPostChatRequestJob : AbstractApiRequestJob<GuildPostChatResponse>
	{
		[Serializable]
		public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
		{
			[SerializeField]
			public string text;

			public ReqParam(string pText)
			{
				text = pText;
			}
		}
		private static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/guilds/post_chat");
			}
		}
		public GuildPostChatRequestJob(ReqParam param) : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		internal override void OnReceiveResponce(System.Object obj)
		{
			this.CopySession(obj);
			base.OnReceiveResponce(obj);
		}
		internal override void OnErrorResponce(System.Object error)
		{
			// This flag is reset at the start of every error, before any parsing or branching.
			Apis.m_isNotFoundUser = false;
			WWW dataWWW = (WWW)error;
			CommonResponse<ErrorHnaderResponse> error_info;
			try
			{
				bool isValidHash;
				error_info = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(dataWWW, out isValidHash));
				error_info.isValidHash = isValidHash;
			}
			catch(Exception) { base.OnErrorResponce(error); return; }
			if (error_info != null && error_info.Message != null && error_info.ErrorCode != null)
			{
				var manager = Norberex.BaseSystem.Http.HttpManager.Instance;
				switch (error_info.ErrorCode)
				{
				// Both stacked codes share the dialog and Abort, and return so base handling is
				// skipped.
				case "E21232":// チャットできない
				case "E20102":// プレイヤー名が不正
					ScrambleDialogUtil.Setup_NormalError(error_info.ErrorCode, error_info.Message);Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
					return;
				// E21205 is listed but has no handling of its own, so it behaves like default.
				case "E21205":
				case "E21202":// 端末無効
				default:
					break;
				}
			}
			base.OnErrorResponce(error);
		}
	}
}
