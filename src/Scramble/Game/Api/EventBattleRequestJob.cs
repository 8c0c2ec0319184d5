/*
 * Request job that sends a JSON POST with no parameters to the get-event-battle path and is typed
 * to parse an EventBattleResponse.
 */
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;

namespace Scramble.Game.Api{
public class EventBattleRequestJob : AbstractApiRequestJob<EventBattleResponse>
{
	public EventBattleRequestJob() : base(URL, eRequestType.JSON_POST, null, null) {}

	static string URL
	{
		get
		{
			return ServerURL.CreateApiURL("api/battles/get_event_battle");
		}
	}
}
}
