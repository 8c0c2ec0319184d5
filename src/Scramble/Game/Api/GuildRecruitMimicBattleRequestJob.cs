/*
 * Asks the server to recruit guild members for a mimic battle, sending battle id, room id and
 * comment as a JSON POST, and copies the session on success. Error bodies are parsed as JSON; only
 * E20226 shows a dialog and aborts HttpManager, while other codes and unparsable bodies go to the
 * base handler. Unlike the chat and card request jobs, this one does not reset
 * Apis.m_isNotFoundUser.
 */
using System;
using UnityEngine;
using Scramble.Lib;
using Norberex.BaseSystem.Http;

namespace Scramble.Game.Api
{
	/// <summary>
	/// ギルド麻呂リクエスト
	/// </summary>
	using Scramble.Lib.Api;

	public class GuildRecruitMimicBattleRequestJob : AbstractApiRequestJob<GuildRecruitMimicBattleResponse>
	{
		[Serializable]
		public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
		{
			[SerializeField]
			public int battle_id = 0;
			[SerializeField]
			public string room_id = "";
			[SerializeField]
			public string comment = "";
			/// <summary>
			/// The field defaults of 0 and empty strings are always replaced by these arguments,
			/// including null ones.
			/// </summary>
			public ReqParam(int pBattle_id, string pRoomID, string pComment)
			{
				this.battle_id = pBattle_id;
				this.room_id = pRoomID;
				this.comment = pComment;
			}
		}

		private static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/guilds/recruit_mimic_battle");
			}
		}

		public GuildRecruitMimicBattleRequestJob(ReqParam param) : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		internal override void OnReceiveResponce(System.Object obj)
		{
			this.CopySession(obj);
			base.OnReceiveResponce(obj);
		}
		internal override void OnErrorResponce(System.Object error)
		{
			// error must be a WWW; the cast is outside the try, so another type throws before
			// parsing.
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
				case "E20226":// バトル出来ない
					ScrambleDialogUtil.Setup_NormalError(error_info.ErrorCode, error_info.Message);
					Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
					return;
				case "E21202":// 端末無効
				default:// 未知のIDならそのまま通知させる
					break;
				}
			}
			base.OnErrorResponce(error);
		}
	}
}
