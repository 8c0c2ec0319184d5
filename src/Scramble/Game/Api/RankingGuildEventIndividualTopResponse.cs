/*
 * Clears RankingGuildEventIndividualTopData and then adds the rankings array. The entries are
 * RankingGuildData even though the pool type is the individual one.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingGuildEventIndividualTopResponse : AbstractApiResponse
    {
        [SerializeField] public RankingGuildData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingGuildEventIndividualTopData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingGuildEventIndividualTopData, rankings);
        }
	}
}
//EOF
