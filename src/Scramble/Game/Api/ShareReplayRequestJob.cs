/*
 * Posts a battle replay id and a comment as JSON to the endpoint that shares a replay to the
 * guild; a successful reply needs no handling. On error it parses the body into a CommonResponse.
 * The null-input and disabled-word codes set Apis.m_isDisableWord, show a normal error dialog with
 * the server message and abort the HTTP manager. Every other case, an unparsable body included,
 * goes to the base error handling.
 */
using UnityEngine;
using UnityEngine.UI; 


using Scramble.Game.Master;

using Scramble.Game.Battle;

using Scramble.Lib.Api;

using Norberex.BaseSystem.Http;
using Norberex.BaseSystem;

namespace Scramble.Game.Api{
    public class ShareReplayRequestJob : AbstractApiRequestJob<AbstractApiResponse>{
		
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam{
			[SerializeField] private int    battle_replay_id;
			[SerializeField] private string comment;

			public ReqParam(int _id, string _comment){
				battle_replay_id = _id;
				comment = _comment;
			}
		}

        private static string URL{
			get { return ServerURL.CreateApiURL("api/battle_replays/share_to_guild"); }
		}
		
		public ShareReplayRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param){
			
		}
		
		internal override void OnReceiveResponce(object obj){

		}
		
		internal override void OnErrorResponce( object error ){
			// Reset on every error before the body is read, whatever the error turns out to be.
			Apis.m_isNotFoundUser = false;
			WWW w = (WWW)error;
			
			CommonResponse<ErrorHnaderResponse> errRes;
			try{
				bool isValidHash;
				errRes = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(WWWFactory.ParseBytesToString(w, out isValidHash));
				errRes.isValidHash = isValidHash;
			}catch( System.Exception ){
				// If the body cannot be decoded or parsed, the base handler takes over and the
				// code checks below are skipped.
				base.OnErrorResponce(error);
				return;
			}
			
			if( errRes != null ){
				// Both Message and ErrorCode must be present for a code to be checked; otherwise
				// the base handler runs.
				if( errRes.Message != null && (errRes.ErrorCode != null) ){
					HttpManager hm = HttpManager.Instance;
					switch( errRes.ErrorCode ){
						case ScrambleErrorCode.ERROR_NULL_INPUT:
						case ScrambleErrorCode.ERROR_DISABLE_WORD:
							Apis.m_isDisableWord = true;
							ScrambleDialogUtil.Setup_NormalError(errRes.ErrorCode, errRes.Message, null, null);
							// Returning right after Abort keeps the base handler from handling the
							// same error a second time.
							HttpManager.Instance.Abort();
							return;
						case ScrambleErrorCode.ERROR_POST_CHAT_NULL_INPUT:
						case ScrambleErrorCode.ERROR_NOT_GUILD_MEMBER:
						default:
							break;
					}
				}
			}
			
			base.OnErrorResponce(error);
		}	
	}
}
