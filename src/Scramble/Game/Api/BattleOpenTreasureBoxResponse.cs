/*
 * Execute runs the base handling first. It then clears the box-open reward and soul-overflow
 * categories and adds treasures, user and over_flow. user and over_flow go through the
 * single-argument AddData, which takes the category from the object itself; the UserData category
 * is not cleared here.
 */
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;

namespace Scramble.Game.Api
{
	[Serializable]
	public class BattleOpenTreasureBoxResponse : AbstractApiResponse
	{
		[SerializeField]public TreasureBoxData[] treasures;				// Treasures
		[SerializeField]public UserData user;							// User
		[SerializeField]public SoulOverflowData over_flow;				// 魂溢れ情報

        public override void Execute()
        {
            base.Execute();

            // 差し替え
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RewardStaminaBoxOpenData);
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.SoulOverflowData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RewardStaminaBoxOpenData, treasures);
            ServerDataPool.Instance.AddData(user);
            ServerDataPool.Instance.AddData(over_flow);
        }
    }
}
