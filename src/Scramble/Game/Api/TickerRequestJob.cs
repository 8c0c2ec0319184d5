/*
 * Posts an empty request to the current-tickers endpoint. TickerResponse pools the tickers that
 * come back.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class TickerRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<TickerResponse> {
        #region 接続・通信系
        /// <summary>ニュース取得API
        public TickerRequestJob()
            : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {
        }

        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/tickers/get_current");
            }
        }
        #endregion
	}
}
