/*
 * Holds the user's progress on one mission of an event quest, with a completion value and a count.
 * GetWithQuestId asks the pooled list for every record with the given event_quest_id. The as cast
 * gives null if the list returns null or an array of another element type.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class UserSubQuestMissionData : AbstractData
	{
        [SerializeField]
        public int id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int event_quest_id;
        [SerializeField]
        public int mission_id;
        [SerializeField]
        public int completed_at;
        [SerializeField]
        public int count;

		/// <summary>
        /// サブクエストIDから取得する。
        /// 複数取得出来る
        /// </summary>
        public static UserSubQuestMissionData[] GetWithQuestId(int questId)
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            UserSubQuestMissionData[] questMissionData = serverDataPool.GetList(ServerDataPool.eDataType.UserSubQuestMissionData).SearchAll("event_quest_id", questId) as UserSubQuestMissionData[];
            return questMissionData;
        }
		
		public override string PrimaryKey
		{
			get { return (this.id).ToString(); }
		}

        public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject) {
			case "id":
                // An id search compares a string with PrimaryKey, while event_quest_id and
                // mission_id searches need a boxed int.
                return ((string)obj == this.PrimaryKey);
            case "event_quest_id":
                return ((int)obj == this.event_quest_id);
            case  "mission_id":
                return ((int)obj == this.mission_id);
            default:
				return false;
			}
		}
	}
}
