/*
 * Continues a quest by sending its quest detail id as a JSON POST. The returned user data is added
 * to ServerDataPool.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    public class QuestContinueRequestJob : AbstractApiRequestJob<QuestContinueResponse>
    {
        public QuestContinueRequestJob(ReqParam param)
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/quests/continue"); } }

        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// The only request field; the server works out the continuation from this id alone.
            /// </summary>
            [SerializeField] int quest_detail_id;

            public ReqParam(int _quest_detail_id)
            {
                this.quest_detail_id = _quest_detail_id;
            }
        }
    }

    [System.Serializable]
    public class QuestContinueResponse : AbstractApiResponse
    {

        [SerializeField] public UserData user;

        /// <summary>
        /// Uses the untyped AddData overload and does not clear first, unlike the quest finish
        /// response, which clears UserData explicitly.
        /// </summary>
        public override void Execute()
        {
            base.Execute();
            ServerDataPool.Instance.AddData(user);
        }
    }
}
