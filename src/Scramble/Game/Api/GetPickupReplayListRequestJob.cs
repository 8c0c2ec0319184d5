/*
 * Requests the pickup battle replay list with a parameterless JSON POST and reads the reply as a
 * GetPickupReplayListResponse.
 */
namespace Scramble.Game.Api
{
    using System;
    using UnityEngine;

    using Norberex.BaseSystem.Http;

    using Scramble.Lib.Api;

    [Serializable]
    public class GetPickupReplayListRequestJob: AbstractApiRequestJob<GetPickupReplayListResponse>
    {
        public GetPickupReplayListRequestJob( )
                        : base( URL, AbstractHttpJob.eRequestType.JSON_POST, null, null )
        {
            
        }

        static private string URL
        {
            get { return  ServerURL.CreateApiURL("api/battle_replays/get_pickup_replay_list"); }
        }
    }
}
