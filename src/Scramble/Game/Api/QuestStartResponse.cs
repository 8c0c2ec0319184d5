/*
 * Replaces the pooled QuestStartData with a new instance carrying the history id from the reply.
 * QuestOpenTreasureBoxRequestJob.ReqParam takes a field of the same name.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{

    [System.Serializable]
	public class QuestStartResponse : AbstractApiResponse
	{
		[SerializeField] public int user_quest_detail_history_id;

        public override void Execute()
        {
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.QuestStartData);
            var data = new QuestStartData();
            data.user_quest_detail_history_id = user_quest_detail_history_id;
            ServerDataPool.Instance.AddData(data);
        }
	}

}
//EOF
