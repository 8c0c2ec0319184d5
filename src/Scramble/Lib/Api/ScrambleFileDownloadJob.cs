/*
 * Downloads a file and, on any error, starts the retry dialog as a coroutine on the HttpManager
 * instance without calling the base error handler.
 */
using System;
using UnityEngine;


namespace Scramble.Lib.Api
{
	public class ScrambleFileDownloadJob : Norberex.BaseSystem.Http.FileDownloadJob
	{
		public ScrambleFileDownloadJob(String url) : base(url)
		{
		}
		internal override void OnErrorResponce(object error)
		{
			Norberex.BaseSystem.Http.HttpManager manager = Norberex.BaseSystem.Http.HttpManager.Instance;
			manager.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Retry());
		}
	}
}
