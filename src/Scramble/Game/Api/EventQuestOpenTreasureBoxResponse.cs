/*
 * Stores the treasure box reply in the ServerDataPool. The updated user, the opened treasures and
 * the soul overflow data each replace the existing entry of their type.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ステージ名入手用宝箱を開く
    /// </summary>
    [System.Serializable]
    public class EventQuestOpenTreasureBoxResponse : AbstractApiResponse
	{
        [SerializeField]
        public UserData user = default(UserData);
        [SerializeField]
        public TreasureBoxData[] treasures = default(TreasureBoxData[]);
        [SerializeField]
        public SoulOverflowData over_flow = default(SoulOverflowData);

        //================================================================================
        // Execute.
        //================================================================================
        public EventQuestOpenTreasureBoxResponse()
		{

		}

		public override void Execute()
		{
			ServerDataPool pool = ServerDataPool.Instance;

			pool.Clear(ServerDataPool.eDataType.UserData);
			pool.Clear(ServerDataPool.eDataType.RewardStaminaBoxOpenData);
			pool.Clear(ServerDataPool.eDataType.SoulOverflowData);

			pool.AddData(ServerDataPool.eDataType.UserData, user);
			// The treasures are stored under RewardStaminaBoxOpenData, so code reading this call's
			// result looks them up under that type.
			pool.AddData(ServerDataPool.eDataType.RewardStaminaBoxOpenData, treasures);
			pool.AddData(ServerDataPool.eDataType.SoulOverflowData, over_flow);
		}
    }
}
