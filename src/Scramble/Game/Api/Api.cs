/*
 * Defines two HTTP jobs for the account API and their response types: one creates an account, the
 * other fetches a token. The create job posts a name and a native session id as JSON. On success
 * it copies the session, runs the base handling and stores the login time. The token response
 * stores the returned token and gateway endpoint in ServerDataPool. Token errors are turned into
 * retry, update, maintenance or login dialogs based on the server's error code.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Game.Master;
using CommonLib.UI;

namespace Scramble.Game.Api
{
	/// <summary>
	/// アカウント作成レスポンス
	/// </summary>
	[Serializable]
	public class AccountCreateResponse : AccountLoginResponse
	{

	}

	/// <summary>
	/// アカウント作成リクエスト
	/// </summary>
	public class AccountCreateRequestJob : AbstractApiRequestJob<AccountCreateResponse>
	{
		/// <summary>
		/// Posts ReqParam as JSON to the create endpoint. The null argument is passed through
		/// unchanged to the base job.
		/// </summary>
		public AccountCreateRequestJob (
			ReqParam param
			) : base (
				URL,
				AbstractHttpJob.eRequestType.JSON_POST,
				null,
				param)
			{
			}

		private static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/accounts/create");
			}
		}

		internal override void OnReceiveResponce(object obj)
		{
			// The session is copied before the base handling runs, so anything the base response
			// processing does already has the new session.
			CopySession(obj);
			
			base.OnReceiveResponce(obj);

			HttpManager _httpManager = HttpManager.Instance;

			// Records the login time as the synchronized UTC time divided by 1000, stored as a
			// string.
			Apis.USER_LOGIN_TIME = ((ServerSyncTimeUtil.SyncUtcTime) / 1000).ToString();
		}

		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
            /// <summary>
            /// SerializeField makes Unity's serializer include these private fields; their field
            /// names become the JSON keys.
            /// </summary>
            [SerializeField]
			private string native_session_id = string.Empty;    // ネイティブセッションID.

            [SerializeField]
			private string name = string.Empty;                 // ユーザー名

			public ReqParam (
				string _native_session_id,
				string _name
			)
			{
				native_session_id = _native_session_id;
				name = _name;
			}
		}
	}
	/// <summary>
	/// トークン取得レスポンス
	/// </summary>
	[Serializable]
	public class AccountGetTokenResponse : AbstractApiResponse
	{
		public string native_token;
		public string gateway_end_point;
			
		/// <summary>
		/// Keeps the token and gateway endpoint as an AccountTokenData entry in ServerDataPool.
		/// </summary>
		public override void Execute ()
		{
			var tokenData = new AccountTokenData ();
			tokenData.native_token = native_token;
			tokenData.gateway_end_point = gateway_end_point;
			ServerDataPool.Instance.AddData(tokenData);
		}
	}

	/// <summary>
	/// トークン取得リクエスト
	/// </summary>
	public class AccountGetTokenRequestJob : AbstractApiRequestJob<AccountGetTokenResponse>
	{
		/// <summary>
		/// Posts with no request body parameters.
		/// </summary>
		public AccountGetTokenRequestJob () : base (
			URL,
			AbstractHttpJob.eRequestType.JSON_POST,
			null,
			null)
		{
		}

		private static string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/accounts/get_token");
			}
		}

		internal override void OnReceiveResponce(object obj)
		{
			base.OnReceiveResponce(obj);

			// After the base handling, stores the file version held by WWWFactory in ServerURL.
			ServerURL.SetFileVersion(WWWFactory.fileVersion);
		}

		/// <summary>
		/// エラーレスポンススローの場合の処理
		/// </summary>
		/// <param name="error"></param>
		internal override void OnErrorResponce(object error)
		{
			HttpManager _httpManager = HttpManager.Instance;
			// No error object means there is no response to inspect, so the user is offered a
			// retry.
			if (error == null)
			{
			    _httpManager.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Retry ());
				return;
			}

			// The error body is parsed even though its hash check failed; the result of the check
			// is recorded on the parsed response.
			var _www = (UnityEngine.WWW)error;
			CommonResponse<ErrorHnaderResponse> _errorResponse = null;
			try
			{
				// ハッシュチェックに失敗しているので検証しない
				bool _isValidHash = false;
				string _responseBody = WWWFactory.ParseBytesToString (_www, out _isValidHash);
				_errorResponse = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>> (_responseBody);

				if (_errorResponse != null)
				{
					_errorResponse.isValidHash = _isValidHash;
				}
			}
			catch (System.Exception)
			{
				// A body that cannot be parsed shows a login error dialog with code E30001 and no
				// message.
				_httpManager.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Login ("E30001", ""));
				return;
			}
			string message = "";
			// A response missing its message or error code falls back to a fixed E30000 dialog
			// that asks the user to retry in a better network location.
			if (_errorResponse == null || _errorResponse.Message == null || _errorResponse.ErrorCode == null)
			{
				_httpManager.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_Login ("E30000", "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。"));
			}
			else
			{
				message = _errorResponse.Message;
				// Routes by error code: E10010 opens the application-update dialog with the
				// message and data, E11001 the maintenance dialog with the data, and E09999 a
				// login dialog with an empty message. Any other code shows a login dialog with the
				// server's message.
				if (_errorResponse.ErrorCode == "E10010") {
					_httpManager.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_ApplicationUpdate (message, _errorResponse.Data));
				}
                else if (_errorResponse.ErrorCode == "E11001")
                {
                    _httpManager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Maintenance(_errorResponse.Data));
                }
                // ロック認証エラー
                else if (_errorResponse.ErrorCode == "E09999")
				{
					// ロック認証エラーダイアログ
					_httpManager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login(_errorResponse.ErrorCode, string.Empty));
					
				}
				else
				{
					_httpManager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login(_errorResponse.ErrorCode, message));
				}
			}
		}
	}
}
