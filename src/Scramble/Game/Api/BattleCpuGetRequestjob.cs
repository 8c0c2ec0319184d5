/*
 * POSTs JSON with no parameter object to the CPU-opponent endpoint. The reply is parsed as
 * BattleCpuGetResponse, which stores the opponent in the data pool.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleCpuGetRequestjob : AbstractApiRequestJob<BattleCpuGetResponse>
	{
		public BattleCpuGetRequestjob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST)
		{
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/battles/get_cpu");}
		}	
	}
}
