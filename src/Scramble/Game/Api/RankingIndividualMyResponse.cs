/*
 * Clears RankingIndividualMyData, then adds the reply's array, whose entries are typed
 * RankingIndividualData.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingIndividualMyResponse : AbstractApiResponse
    {
        [SerializeField] public RankingIndividualData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingIndividualMyData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingIndividualMyData, rankings);
        }
	}
}
//EOF
