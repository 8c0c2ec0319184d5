/*
 * Starts a quest by posting the quest detail id and a nested user object (deck number and
 * supporter user id) to api/quests/start. The error handler parses the error body. For error codes
 * beginning with "E2", it opens the login error dialog before the base handler runs.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Http;
using Norberex.BaseSystem;
using Scramble.Game.Master;
using Scramble.Lib;

///---------------------------------------------
/// <summary>
/// 「クエスト開始」APIを叩くときの型
/// </summary>
///---------------------------------------------
namespace Scramble.Game.Api
{
	public class QuestStartRequestJob : AbstractApiRequestJob<QuestStartResponse>
	{
		public QuestStartRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param)
		{
		}

		/// <summary>
		/// 受け取った内容に応じてモーダルを出す
		/// </summary>
		internal override void OnErrorResponce(object error)
		{
			WWW www = (WWW)error;
			CommonResponse<ErrorHnaderResponse> data;
			try
			{
				bool _isValidHash = false;
				// The hash-validity flag from ParseBytesToString is copied onto the parsed object.
				// Any exception while reading or parsing skips the dialog check and goes straight
				// to the base handler.
				data = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(WWWFactory.ParseBytesToString(www, out _isValidHash));
				data.isValidHash = _isValidHash;
			}
			catch (System.Exception)
			{
				base.OnErrorResponce(error);
				return;
			}

			// エラーモーダル
			if ((data != null) && (data.Message != null) && (data.ErrorCode != null))
			{
				// クエスト開始時はアプリ全体を更新するためメニューを立ち上げる
				HttpManager httpManager = HttpManager.Instance;
				string server_message = data.Message;
				// For example, "E2001" opens the dialog and "E1001" does not. In both cases
				// base.OnErrorResponce still runs below, so the dialog is added to the normal
				// error handling rather than replacing it.
				if (data.ErrorCode.StartsWith("E2"))
				{
					// The dialog coroutine is started on HttpManager.Instance.
					httpManager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login(data.ErrorCode, server_message));
				}
			}
			// 本来のエラー応答
			base.OnErrorResponce(error);
		}

		/// <summary>
		/// Serialized as the nested user object inside ReqParam.
		/// </summary>
		[Serializable] public class User
		{
			[SerializeField] private int deck_no;
			[SerializeField] private int supporter_user_id;
			public User(int _deck_no, int _supporter_user_id)
			{
				deck_no = _deck_no;
				supporter_user_id = _supporter_user_id;
			}
		}

		[Serializable] public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField] private string quest_detail_id;
			[SerializeField] private User user;
			public ReqParam(string _quest_detail_id, User _user)
			{
				quest_detail_id = _quest_detail_id;
				user = _user;
			}
		}

		private static string URL { get { return ServerURL.CreateApiURL("api/quests/start"); } }
	}

}
//EOF
