/*
 * Converts each replay entry's positional data array into a new ReplayLogData, then replaces the
 * pooled ReplayLogData with the converted array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    [Serializable]
	public class ReplayLogResponse : AbstractApiResponse
	{
		[SerializeField] public ReplayLogData[] replays;

		public override void Execute ()
		{
            var list = new Boo.Lang.List<ReplayLogData>();
            foreach (var data in replays)
            {
                var replay = new ReplayLogData();
                // Index 0 is not read. For data [d0..d6], the fields are user_id=d1, card_id=d2,
                // x=d3, y=d4, id=d5, use_time=d6. An array with fewer than seven elements throws
                // before the pool is cleared.
                replay.user_id= data.data[1];
                replay.use_time= data.data[6];
                replay.card_id= data.data[2];
                replay.x= data.data[3];
                replay.y= data.data[4];
                replay.id= data.data[5];
                list.Add(replay);
            }
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ReplayLogData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ReplayLogData,list.ToArray());
        }
	}

}
//EOF
