/*
 * Sends a JSON POST to rename the user. It overrides the error handling so two rename failures are
 * reported through static flags on Apis instead of the common error display. One is a reply that
 * does not parse into an error message and code. The other is error code E20102.
 */
namespace Scramble.Game.Api
{
	using Norberex.BaseSystem.Http;
	using UnityEngine;
	using Scramble.Lib.Api;
	using System;

	[System.Serializable]
	public class UserRenameRequestJob : AbstractApiRequestJob<UserRenameResponse>
	{
		public UserRenameRequestJob(ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) { }
		
		private static string URL
		{
			get { return ServerURL.CreateApiURL("api/users/rename"); }
		}

		/// <summary>
		/// Both flags are reset first, so only the outcome of this failure is visible afterwards.
		/// If the body cannot be read or parsed as JSON, the base handler takes over.
		/// </summary>
		internal override void OnErrorResponce(object error)
		{
			//初期化
			Apis.m_isDisableWord = false;
			Apis.m_isRenameError = false;

			//HTTP通信処理
			WWW www = (WWW)error;

			// Holds the parsed error. It stays null if the parse throws.
			CommonResponse<ErrorHnaderResponse> eobj = null;
			try
			{
				bool isValidHash;
				// Reads the body as a string and reports whether its hash matched. The result is
				// stored on the parsed object.
				string jsonString = WWWFactory.ParseBytesToString(www, out isValidHash);
				eobj = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(jsonString);
				eobj.isValidHash = isValidHash;
			}
			catch (Exception)
			{
				base.OnErrorResponce(error);
				return;
			}

			//例外エラー判断
			if (eobj == null || eobj.Message == null || eobj.ErrorCode == null)
			{
				// Missing fields set m_isRenameError and abort the HTTP manager, so the common
				// error display below is skipped.
				Apis.m_isRenameError = true;
				//強制抜け
				HttpManager.Instance.Abort();
			}
			else if (eobj.ErrorCode == "E20102")
			{
				// For example, ErrorCode "E20102" sets m_isDisableWord, aborts the manager, and
				// skips the base handler.
				Apis.m_isDisableWord = true;
				//強制抜け
				HttpManager.Instance.Abort();
			}
			//共通エラー表示
			if (Apis.m_isDisableWord == false && Apis.m_isRenameError == false)
			{
				// Any other error code goes to the common error handling.
				base.OnErrorResponce(error);
			}

		}

		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField]
			private string name;

			public ReqParam(string _name)
			{
				name = _name;
			}
		}
	}
}
