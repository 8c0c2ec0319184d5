/*
 * Holds one event page from the server. Its Execute clears the EventPageData type in
 * ServerDataPool and then adds this page.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api{

[System.Serializable]
public class EventPageResponse : AbstractApiResponse
{
	[SerializeField] public EventPageData event_page;

	public EventPageResponse () : base() {}

	public override void Execute ()
	{
		ServerDataPool pool = ServerDataPool.Instance;

        pool.Clear(ServerDataPool.eDataType.EventPageData);
		pool.AddData(ServerDataPool.eDataType.EventPageData, event_page);
	}
}
}
