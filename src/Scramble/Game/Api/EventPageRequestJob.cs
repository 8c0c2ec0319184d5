/*
 * Request job that posts one event page id as JSON to the get-event-page path and expects an
 * EventPageResponse.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api{

[System.Serializable]
public class EventPageRequestJob : AbstractApiRequestJob<EventPageResponse>
{
	public EventPageRequestJob(EventPageRequestJob.ReqParam param) : base(URL, eRequestType.JSON_POST, null, param) {}

	static string URL
	{
		get
		{
			return ServerURL.CreateApiURL("api/event_pages/get_event_page");
		}
	}

	[System.Serializable]
	public class ReqParam : AbstractHttpJsonRequestParam
	{
		/// <summary>
		/// Private, but marked SerializeField so that Unity's serializer includes it under this
		/// name.
		/// </summary>
		[SerializeField] int event_page_id;
		public ReqParam(int _event_page_id)
		{
			event_page_id = _event_page_id;
		}
	}
}
}
