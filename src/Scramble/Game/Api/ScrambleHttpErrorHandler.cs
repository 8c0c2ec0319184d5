/*
 * Treats an API reply as failed when WWW reports a transport error or when the decoded body parses
 * into a CommonResponse whose IsError is set. On timeout it starts the retry dialog as a coroutine
 * on HttpManager.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using Norberex.BaseSystem.Http;

using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api{
	public class ScrambleHttpErrorHandler : AbstractHttpErrorHandler{
		
		public override bool CheckError(object error){
			// A direct cast, so an object other than WWW throws InvalidCastException here rather
			// than being reported as an error.
			WWW www = (WWW)error;
			
			HttpManager manager = HttpManager.Instance;
			
			bool isError = false;
			if( !string.IsNullOrEmpty(www.error) ){
				isError = true;
			}else{
				// Any exception while decoding or parsing the body is swallowed and leaves isError
				// false, so an unreadable body counts as success.
				try{
					bool isValidHash;
					CommonResponse<ErrorHnaderResponse> response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(WWWFactory.ParseBytesToString(www, out isValidHash));
					response.isValidHash = isValidHash;
					if( response.IsError ){
						isError = true;
					}
				}catch{
				}
			}
			return isError;
		}
		
		public override void Timeout(){
			HttpManager hm = HttpManager.Instance;
			hm.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Retry());
		}
	}
}
