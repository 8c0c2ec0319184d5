/*
 * Requests the full shop listing from the get_shop endpoint, sending no request parameters, and
 * parses the reply as ShopInformationResponse.
 */
using UnityEngine;
using UnityEngine.UI; 
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
    [System.Serializable]
	public class ShopInformationRequestJob : AbstractApiRequestJob<ShopInformationResponse>{
		private static string URL{
			get { return ServerURL.CreateApiURL("api/shops/get_shop"); }
		}
		
		public ShopInformationRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null){
			
		}
	}
}
