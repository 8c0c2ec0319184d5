/*
 * Decides whether a file download failed, for either a WWW or a UnityWebRequest, and on timeout
 * runs the retry error dialog as a coroutine on the HttpManager singleton.
 */
using UnityEngine;
using UnityEngine.Networking;

using Norberex.BaseSystem.Http;

namespace Scramble.Game.Api{
	public class ScrambleFileDownloadErrorHandler : AbstractHttpErrorHandler{
		
		public override bool CheckError(object error){
			if( error is WWW ){
				return !string.IsNullOrEmpty(((WWW)error).error);
			}else if( error is UnityWebRequest ){
				return ((UnityWebRequest)error).isError;
			}else{
				// Any other object, null included, counts as an error.
				return true;
			}
		}
		
		public override void Timeout(){
			HttpManager hm = HttpManager.Instance;
			hm.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Retry());
		}
	}
}
