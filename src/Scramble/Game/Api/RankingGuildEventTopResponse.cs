/*
 * Clears RankingGuildEventTopData and then adds the reply's RankingGuildData array.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingGuildEventTopResponse : AbstractApiResponse
    {
        [SerializeField] public RankingGuildData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingGuildEventTopData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingGuildEventTopData, rankings);
        }
	}
}
//EOF
