/*
 * POSTs JSON without parameters to the get-battle endpoint. The reply is parsed as
 * BattleGetResponse, which refreshes battle, reward, arena and maintenance data.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleGetRequestJob : AbstractApiRequestJob<BattleGetResponse>
	{
		public BattleGetRequestJob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST)
		{
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/battles/get_battle");}
		}	
	}
}
