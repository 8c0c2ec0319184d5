/*
 * Clears RankingData and then adds the reply's single ranking object. Unlike the other ranking
 * replies, it stores one object rather than an array.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

	[System.Serializable]
	public class RankingResponse : AbstractApiResponse
	{
        [SerializeField] public RankingData ranking;

        public override void Execute()
		{
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingData, ranking);
        }
	}
}
//EOF
