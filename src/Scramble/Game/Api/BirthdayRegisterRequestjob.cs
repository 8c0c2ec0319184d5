/*
 * POSTs year and month, both as strings, to the birthday-registration endpoint. The reply is
 * parsed as UserDataGetCurrentUserResponse, not BirthdayGetResponse, so registering is handled as
 * a current-user reply and the pooled birthday entry is left unchanged.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BirthdayRegisterRequestjob : AbstractApiRequestJob<UserDataGetCurrentUserResponse>
	{
		public BirthdayRegisterRequestjob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/users/register_birthday");}
		}	
		
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			[SerializeField] private string year;
			[SerializeField] private string month;
			public ReqParam(string _year, string _month)
			{
				year = _year;
				month = _month;
			}
		}
	}
}
