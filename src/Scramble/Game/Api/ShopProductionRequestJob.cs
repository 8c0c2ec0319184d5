/*
 * Posts one shop id as JSON to the get_product endpoint and parses the returned products as
 * ShopProductionResponse.
 */
using UnityEngine;
using UnityEngine.UI; 

using Scramble.Lib.Api;

using Norberex.BaseSystem.Http;

namespace Scramble.Game.Api{
    public class ShopProductionRequestJob : AbstractApiRequestJob<ShopProductionResponse>{
		
		[System.Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam{
			[SerializeField] private int    shop_id;

			public ReqParam(int _shop_id){
				shop_id = _shop_id;
			}
		}
		
		
		private static string URL{
			get { return ServerURL.CreateApiURL("api/products/get_product"); }
		}
		
		public ShopProductionRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param){
			
		}
	}
}
