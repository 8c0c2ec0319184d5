/*
 * Holds the record of a finished sub-quest as read from ServerDataPool, with its treasure box
 * fields, campaign fields and the missions reported complete. Every instance reports the fixed key
 * "0" and matches any search, and GetData takes the pooled list's entry at index 0.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [Serializable]
    public class SubQuestFinishData : AbstractData
    {
        [SerializeField] public string event_quest_id;
        [SerializeField] public int treasure_box_id;
        [SerializeField] public int treasure_box_open_cost;
        [SerializeField] public bool is_campaign_box = false;
        [SerializeField] public int[] campaign_ids = null;
        [SerializeField] public int[] completed_mission_ids;

        public override string PrimaryKey
        {
            get
            {
                return "0";
            }
        }

        /// <summary>
        /// A null mission list counts as no mission cleared, so this returns false instead of
        /// passing null on.
        /// </summary>
        public bool IsMissionClear(int mission_id)
        {
            if (completed_mission_ids == null)
            {
                return false;
            }

            return Extensions.Contains(completed_mission_ids, mission_id);
        }

        public static SubQuestFinishData GetData()
        {
            ServerDataPool server_data = ServerDataPool.Instance;
            // An entry of another type becomes null through the as cast.
            SubQuestFinishData master = server_data.GetList(ServerDataPool.eDataType.SubQuestFinishData).GetAtIdx(0) as SubQuestFinishData;
            return master;
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
