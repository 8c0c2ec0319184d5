/*
 * Request job that POSTs an empty JSON parameter object to the current-banners endpoint. The reply
 * is parsed as BannerGetCurrentResponse, whose Execute refreshes the pooled banners.
 */
using Norberex.BaseSystem.Http;
using System;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BannerGetCurrentRequestJob : AbstractApiRequestJob<BannerGetCurrentResponse>
	{
		public BannerGetCurrentRequestJob(ReqParam param) : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
		{
		}
		
		/// <summary>
		/// The URL is built by ServerURL on every access, so it follows whatever base address
		/// ServerURL currently gives.
		/// </summary>
		private static string URL
		{
			get{ return ServerURL.CreateApiURL("api/banners/get_current");}
		}	
		
		[Serializable]
		public class ReqParam : AbstractHttpJsonRequestParam
		{
			public ReqParam(){}
		}
	}
}
