/*
 * Asks the server to refresh the soul shop, sending no request parameters, and parses the reply as
 * ShopRefreshResponse.
 */
using UnityEngine;
using UnityEngine.UI; 
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
    [System.Serializable]
	public class ShopRefreshRequestJob : AbstractApiRequestJob<ShopRefreshResponse>{
		private static string URL{
			get { return ServerURL.CreateApiURL("api/shops/refresh_shop_soul"); }
		}
		
		public ShopRefreshRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null){
			
		}
	}
}
