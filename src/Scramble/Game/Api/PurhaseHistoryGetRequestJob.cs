/*
 * Fetches the user's purchase totals with a body-less JSON POST. The paid and free vermillion
 * stone counts are stored as one PurChaseHistoryData in ServerDataPool, replacing any earlier
 * entry.
 */
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    public class PurChaseHistoryGetRequestJob : AbstractApiRequestJob<PurChaseHistoryGetResponse>
    {
        public PurChaseHistoryGetRequestJob()
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/users/get_purchase_history"); } }
    }

    [System.Serializable]
    public class PurChaseHistoryGetResponse : AbstractApiResponse
    {

        /// <summary>
        /// Paid and free stones arrive as separate counts and are kept separate in the pooled
        /// record.
        /// </summary>
        [SerializeField] public int vermillion_stone;
        [SerializeField] public int free_vermillion_stone;

        /// <summary>
        /// Does not call base.Execute. Clearing first means the pool always holds exactly one
        /// record after this runs.
        /// </summary>
        public override void Execute()
        {
            var serverPool = ServerDataPool.Instance;
            serverPool.Clear(ServerDataPool.eDataType.PurChaseHistoryData);
            var purChaseHistoryData = new PurChaseHistoryData();
            purChaseHistoryData.vermillion_stone = vermillion_stone;
            purChaseHistoryData.free_vermillion_stone = free_vermillion_stone;
            serverPool.AddData(ServerDataPool.eDataType.PurChaseHistoryData, purChaseHistoryData);
        }
    }
}
