/*
 * Replaces the FriendData list in the ServerDataPool with the friends array from the reply.
 * Clearing first means friends missing from the reply no longer stay in the pool.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// フレンド一覧
    /// 
    /// pool更新要
    /// フレンド
    /// </summary>
    [System.Serializable]
    public class FriendGetResponse : AbstractApiResponse
	{
        [SerializeField]
		public FriendData[] friends = default(FriendData[]);

        //================================================================================
        // Execute.
        //================================================================================
        public FriendGetResponse()
		{

		}

		public override void Execute()
		{
            ServerDataPool pool = ServerDataPool.Instance;

            pool.Clear(ServerDataPool.eDataType.FriendData);
            pool.AddData(ServerDataPool.eDataType.FriendData, friends);
        }
    }
}
