/*
 * Posts an empty JSON request to the debug skip_tutorial endpoint. The reply goes to
 * TutorialSkipResponse, which only runs the base Execute.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Common;
using Scramble.Game.Master;
namespace Scramble.Game.Api {
	[System.Serializable]
	public class TutorialSkipRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<TutorialSkipResponse> {
		#region 接続・通信系
		/// <summary>チュートリアルをスキップする
		public TutorialSkipRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null) {
		}

		private static string URL {
			get {
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/debug/skip_tutorial");
			}
		}
		#endregion
	}
}
