/*
 * Reports a store purchase to the deposit update endpoint. Callers fill a DepositData with the
 * product id, bridge transaction id, receipt data, receipt transaction id, purchase data and
 * signature. ReqParam copies those six values one by one into the JSON body, and the job switches
 * on the base class's auto-retry settings.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

namespace Scramble.Game.Api {
	[System.Serializable]
	public class UpdateDepositJob : Scramble.Lib.Api.AbstractApiRequestJob<UpdateDepositResponse> {
		#region 通信パラメータ送受信構造体
		[System.Serializable]
		public class DepositData{
			#pragma warning disable 0649
			[SerializeField]
			public string product_id;
			[SerializeField]
			public int bridge_trans_id;
			[SerializeField]
			public string receipt_data;
			[SerializeField]
			public string receipt_transaction_id;
			[SerializeField]
			public string purchase_data;
			[SerializeField]
			public string data_signature;
			#pragma warning restore 0649
			
			public DepositData(string _product_id,int _bridge_trans_id, string _receipt_data
			                   ,string _receipt_transaction_id,string _purchase_data,string _data_signature ){
				this.product_id = _product_id;
				this.bridge_trans_id = _bridge_trans_id;
				this.receipt_data = _receipt_data;
				this.receipt_transaction_id = _receipt_transaction_id;
				this.purchase_data = _purchase_data;
				this.data_signature = _data_signature;
			}
		}
		
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam {
			#pragma warning disable 0649
			[SerializeField]
			private string product_id;
			[SerializeField]
			private int bridge_trans_id;
			[SerializeField]
			private string receipt_data;
			[SerializeField]
			private string receipt_transaction_id;
			[SerializeField]
			private string purchase_data;
			[SerializeField]
			public string data_signature;
			#pragma warning restore 0649
			
			/// <summary>
			/// The six values are copied one to one. A field added to DepositData needs a matching
			/// field and assignment here, or it never reaches the request body.
			/// </summary>
			public ReqParam(DepositData data) {
				this.product_id 			= data.product_id;
				this.bridge_trans_id 		= data.bridge_trans_id;
				this.receipt_data 			= data.receipt_data;
				this.receipt_transaction_id = data.receipt_transaction_id;
				this.purchase_data 			= data.purchase_data;
				this.data_signature 		= data.data_signature;
			}
		}
		#endregion

		public UpdateDepositJob(ReqParam param)
			: base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
			// Auto-retry is turned on with maxAutoRetryNum set to zero. AbstractApiRequestJob
			// decides what a zero limit means, so check there before changing either value.
			this.isAutoRetry = true;
			this.maxAutoRetryNum	 = 0;
		}
		
		private static string URL
		{
			get
			{
				return Scramble.Lib.Api.ServerURL.CreateApiURL("api/deposit/update_deposit");
			}
		}
	}
}
