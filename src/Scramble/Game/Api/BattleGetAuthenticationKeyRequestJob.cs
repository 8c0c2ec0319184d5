/*
 * POSTs JSON without parameters to the battle authentication-key endpoint. The reply is parsed as
 * BattleGetAuthenticationKeyResponse, which hands the key to the Photon manager.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using Scramble.Lib.Photon;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleGetAuthenticationKeyRequestJob : AbstractApiRequestJob<BattleGetAuthenticationKeyResponse>
	{
		public BattleGetAuthenticationKeyRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST)
		{	
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/battles/get_authentication_key");}
		}	
	}
}
