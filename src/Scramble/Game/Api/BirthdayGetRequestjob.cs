/*
 * POSTs JSON without parameters to the get-birthday endpoint. The reply is parsed as
 * BirthdayGetResponse, which stores the birthday in the data pool.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BirthdayGetRequestjob : AbstractApiRequestJob<BirthdayGetResponse>
	{
		public BirthdayGetRequestjob() : base(URL, AbstractHttpJob.eRequestType.JSON_POST)
		{
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/users/get_birthday");}
		}	
	}
}
