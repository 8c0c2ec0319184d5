/*
 * Clears RankingGuildEventIndividualMyData and then adds this reply's rankings array. The entries
 * are typed RankingGuildData, not RankingIndividualData.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingGuildEventIndividualMyResponse : AbstractApiResponse
    {
        [SerializeField] public RankingGuildData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingGuildEventIndividualMyData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingGuildEventIndividualMyData, rankings);
        }
	}
}
//EOF
