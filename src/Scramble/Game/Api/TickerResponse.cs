/*
 * Replaces the pooled TickerData with the reply's tickers array. The type is cleared first, so
 * tickers from earlier calls never remain, even when the reply has none.
 */
using UnityEngine;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class TickerResponse : Scramble.Lib.Api.AbstractApiResponse {
		//Fieldsにデータ構造体定義
		#region レスポンスパラメータ送受信用構造体
		#pragma warning disable 0649
		[SerializeField]
		public Scramble.Game.Master.TickerData[] tickers = null;
		#pragma warning restore 0649
		#endregion

        /// <summary>ニュース取得のレスポンス
		public TickerResponse() 
            : base() 
        {
		}

		public override void Execute() {
			//企画データインスタンスを作成 
			Scramble.Lib.Api.ServerDataPool.Instance.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.TickerData);
			Scramble.Lib.Api.ServerDataPool.Instance.AddData(ServerDataPool.eDataType.TickerData, tickers);
		}
	}
}
