/*
 * Downloads a file through the web request job; on error it starts a dialog coroutine on
 * HttpManager, Setup_Retry when error is null and otherwise Setup_Login with code E30000 and a
 * fixed message, without calling the base handler.
 */
using UnityEngine;


namespace Scramble.Lib.Api
{
	public class ScrambleFileDownloadJobByWebRequest : Norberex.BaseSystem.Http.WebRequest.FileDownloadJob
	{
		public ScrambleFileDownloadJobByWebRequest(string url) : base(url)
		{
		}
		internal override void OnErrorResponce(object error)
		{
			Norberex.BaseSystem.Http.HttpManager manager = Norberex.BaseSystem.Http.HttpManager.Instance;
			if (error == null)
			{
				manager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Retry());
			}
			else
			{
				manager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login("E30000", "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。"));
			}
		}
	}
}
