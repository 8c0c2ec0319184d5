/*
 * Clears RankingIndividualTopData, then adds the reply's RankingIndividualData array.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingIndividualTopResponse : AbstractApiResponse
    {
        [SerializeField] public RankingIndividualData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingIndividualTopData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingIndividualTopData, rankings);
        }
	}
}
//EOF
