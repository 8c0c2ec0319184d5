/*
 * Requests the quest and sub-quest list with a body-less JSON POST. On failure, the pooled world
 * master data is cleared before the base error handling runs.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    public class QuestGetQuestRequestJob : AbstractApiRequestJob<QuestGetQuestResponse>
    {
        public QuestGetQuestRequestJob()
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/quests/get_quest_and_sub_quest"); } }

        internal override void OnErrorResponce(object error)
        {
            // Runs before base.OnErrorResponce, so whatever that handling triggers sees no pooled
            // world data from an earlier fetch.
            ServerDataPool.Instance.Clear(ServerDataPool.eDataType.WorldMasterData);
            base.OnErrorResponce(error);
        }
    }
}
