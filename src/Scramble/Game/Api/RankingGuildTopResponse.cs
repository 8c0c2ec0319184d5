/*
 * Clears RankingGuildTopData, then adds the reply's rankings array.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingGuildTopResponse : AbstractApiResponse
    {
        [SerializeField] public RankingGuildData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingGuildTopData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingGuildTopData, rankings);
        }
	}
}
//EOF
