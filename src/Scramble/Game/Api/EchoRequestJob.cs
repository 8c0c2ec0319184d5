/*
 * A debug echo job. On a successful reply it checks ScrambleTimeManager.ChangeDate, and if that
 * returns true it starts the change-date error dialog coroutine on HttpManager; on failure it
 * calls HttpManager's Retry.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Api{
	public class EchoRequestJob : AbstractHttpJob
	{
		/// <summary>
		/// This is a bare relative path, and the constructor uses whatever url it is given as it
		/// stands.
		/// </summary>
		public const string URL = "api/debug/echo";
		public EchoRequestJob(string url, eRequestType mode, Dictionary<string, string> param = null) : base(url, mode, param)
		{
		}

		internal override void OnReceiveResponce(object obj)
		{
			WWW www = (WWW) obj;
	        string responceStr = WWWFactory.ParseBytesToString(www);

			if (ScrambleTimeManager.ChangeDate())
			{
				HttpManager.Instance.StartCoroutine (Menu_ErrorDialog.CreateInstance.Setup_ChangeDate());
			}
		}

		internal override void OnErrorResponce(object error)
		{
			var manager = HttpManager.Instance;
            manager.Retry();
		}
	}
}
