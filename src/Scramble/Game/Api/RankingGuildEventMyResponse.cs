/*
 * Clears RankingGuildEventMyData and then adds the reply's rankings array of RankingGuildData.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
    public class RankingGuildEventMyResponse : AbstractApiResponse
    {
        [SerializeField] public RankingGuildData[] rankings;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.RankingGuildEventMyData);
            ServerDataPool.Instance.AddData(ServerDataPool.eDataType.RankingGuildEventMyData, rankings);
        }
	}
}
//EOF
