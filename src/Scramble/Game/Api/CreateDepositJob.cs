/*
 * Asks the server to create a payment for a product ID and keeps the returned bridge transaction
 * ID. The job posts the product ID as JSON to create_deposit. CreateDepositResponse's Execute
 * wraps bridge_trans_id in a new BridgeTransactionData, clears that pool slot, then adds the new
 * entry.
 */
namespace Scramble.Game.Api
{
 	using System;
	using UnityEngine;
  	using Norberex.BaseSystem.Http;
  	using Scramble.Lib.Api;
 	using Scramble.Game.Master;

	/// <summary>決済作成リクエストジョブ</summary>
	[System.Serializable]
	public class CreateDepositJob : AbstractApiRequestJob<CreateDepositResponse>
	{
		/// <summary>リクエストパラメータ</summary>
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			/// <summary>決済パッケージID</summary>
			[SerializeField]
			private string product_id;

			/// <summary>決済作成のリクエストパラムを作成する</summary>
			public ReqParam(string _product_id)
			{
				// The product ID is kept as a string and sent as-is.
				product_id = _product_id;
			}
		}

		/// <summary>決済作成リクエストJOBの生成</summary>
		public CreateDepositJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		
		/// <summary>リクエストURL</summary>
		static private string URL
		{
			get
			{
				return ServerURL.CreateApiURL("api/deposit/create_deposit");
			}
		}
	}

	/// <summary>決済作成レスポンス</summary>
	[System.Serializable]
	public class CreateDepositResponse : AbstractApiResponse
	{
		/// <summary>ブリッジトランザクションID</summary>
		[SerializeField] public int bridge_trans_id;
		
		public CreateDepositResponse()
		{
		}

		public override void Execute()
		{
			ServerDataPool serverData = ServerDataPool.Instance;
			
			// ブリッジトランザクションデータ処理
			BridgeTransactionData bridgeTransactionData = new BridgeTransactionData();
			// Only the ID is copied. Every other field of the new BridgeTransactionData keeps its
			// default.
			bridgeTransactionData.bridge_trans_id = bridge_trans_id;
			
			// Clearing first means any earlier bridge transaction entry is gone once AddData runs.
			serverData.Clear(ServerDataPool.eDataType.BridgeTransactionData);

			serverData.AddData(bridgeTransactionData);
		}
	}
}
