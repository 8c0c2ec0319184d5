/*
 * Posts approval of a guild join request, identified by its guild chat id, and reads the reply as
 * a GuildJoinRequestApproveResponse. A successful reply copies the session before normal handling.
 * An error with one of six listed codes shows a plain error dialog and aborts the HTTP manager.
 * Every other error goes to the base handler.
 */
namespace Scramble.Game.Api
{
	using System;
	using UnityEngine;

	using Norberex.BaseSystem.Http;

	using Scramble.Lib.Api;

	[Serializable]
	public class GuildJoinRequestApproveRequestJob: AbstractApiRequestJob<GuildJoinRequestApproveResponse>
	{
		[Serializable]
		public class ReqParam: AbstractHttpJsonRequestParam
		{
			/// <summary>
			/// ギルドのチャットID値.
			/// </summary>
			[SerializeField]public int guild_chat_id;
			public ReqParam( int pGuildChatId)
			{
				guild_chat_id = pGuildChatId;
			}
		}

		public GuildJoinRequestApproveRequestJob( ReqParam param)
			: base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, param )
		{
			
		}
		
		static private string URL
		{
			get
			{ 
				return  ServerURL.CreateApiURL("api/guilds/join_request_approve");
			}
		}

		// Copy the session before propagating the response
		internal override void OnReceiveResponce( System.Object obj )
		{
			CopySession( obj );

			// 伝播
			base.OnReceiveResponce( obj );
		}


		// Overwrite override the error callback with special handling
		internal override void OnErrorResponce( System.Object error )
		{
			UnityEngine.WWW www = (UnityEngine.WWW)error;
			bool hashCheck;
			CommonResponse<ErrorHnaderResponse> commonRes;
			
			// If the body cannot be decoded or parsed, the error falls back to the base handler
			// and nothing else runs.
			try
			{
				string str = Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(www, out hashCheck);
				commonRes = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(str);
				commonRes.isValidHash = hashCheck;
			}
			catch(System.Exception)
			{
				// とりあえず伝播
				base.OnErrorResponce(error);
				return;
			}
			
			// Message and ErrorCode must both be present before the code is checked; otherwise the
			// base handler takes the error.
			if(commonRes != null && commonRes.Message != null && commonRes.ErrorCode != null)
			{
				Norberex.BaseSystem.Http.HttpManager mng = Norberex.BaseSystem.Http.HttpManager.Instance;
				
				// Only these six exact codes are handled here. Any other code reaches
				// base.OnErrorResponce.
				switch( commonRes.ErrorCode )
				{
				case "E21202":
				case "E21207":
				case "E21203":
				case "E21210":
				case "E21201":
				case "E21211":
					// The dialog has no callbacks, and the return after Abort keeps the base
					// handler from also processing this error.
					ScrambleDialogUtil.Setup_NormalError(commonRes.ErrorCode, commonRes.Message,
						null,
						null
					);
					
					// 他通信のエラー処理を行わない様にする.
					HttpManager.Instance.Abort();
					return;
				}
			}
			
			// 伝播
			base.OnErrorResponce(error);
		}
	}
}
