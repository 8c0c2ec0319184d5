/*
 * Requests recent guild chat, sending a last and a first chat id. On success it saves the session
 * cookie and leaves parsing to the base class. Error code E21202 clears all locally held guild
 * info, aborts the HTTP manager and starts a login-style error dialog. Any other code, or an
 * unreadable body, goes to the base handler.
 */
using System ;
using UnityEngine ;
using Scramble.Lib.Api ;
using Scramble.Game.Master ;
using DG.Tweening ;
using Norberex.BaseSystem.Http ;
namespace Scramble.Game.Api {
	[Serializable]
	public class GuildGetRecentChatRequestJob : AbstractApiRequestJob<GuildGetRecentChatResponse> {
		[Serializable]
		new public class ReqParam : AbstractHttpJsonRequestParam {
		    [SerializeField] public int last_chat_id;
			[SerializeField] public int first_chat_id;

			/// <summary>
			/// The constructor takes the last id first and the first id second. Swapping the
			/// arguments at a call site would send them under the wrong keys.
			/// </summary>
			public ReqParam(int pLastChatId,int pFirst_chat_id) {
				this.first_chat_id = pFirst_chat_id ;
			    this.last_chat_id = pLastChatId;
			}
		}

		private static string URL{
			get{ return ServerURL.CreateApiURL("api/guilds/get_recent_chat") ; }
		}

		public GuildGetRecentChatRequestJob(GuildGetRecentChatRequestJob.ReqParam param)
			: base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param) {
		}

		internal override void OnReceiveResponce (System.Object obj)
		{
			this.CopySession(obj);
			base.OnReceiveResponce (obj) ;
		}

		internal override void OnErrorResponce (System.Object error)
		{
			// The shared flag is reset before any error branch runs.
			Apis.m_isNotFoundUser = false ;
			var hc = (WWW)error;

			CommonResponse<ErrorHnaderResponse> response ;

			// 不明なエラー
			try {
				bool isValid ;
				string str = WWWFactory.ParseBytesToString(hc, out isValid);
				response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(str) ;
				response.isValidHash = isValid ;
			} catch (Exception) {
                base.OnErrorResponce(error) ;
                return ;
			}
			
			if (response != null && response.Message != null && response.ErrorCode != null)
            {
                HttpManager httpMgr = HttpManager.Instance;
				switch (response.ErrorCode){
                    case "E21202":// ギルドに入っていない場合
						// Local guild state is cleared before the abort and the dialog. The dialog
						// coroutine is started on the HTTP manager instance.
						GuildBase.ClearMyGuildAllInfo(true) ;
						HttpManager.Instance.Abort();
						httpMgr.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login(response.ErrorCode, response.Message));
                        // Returning skips base handling, so this path shows only the one dialog.
                        return;
				}
			}

            base.OnErrorResponce(error);
        }		
	}
}
