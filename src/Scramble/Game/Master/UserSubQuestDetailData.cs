/*
 * Holds the user's progress record for one event quest, with an integer status and creation and
 * update stamps kept as strings. GetWithQuestId asks the pooled list for the first record whose
 * event_quest_id equals the argument. It returns null if nothing matches or if the result is not
 * of this type.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class UserSubQuestDetailData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int event_quest_id;
        [SerializeField]
        public int status;
        [SerializeField]
        public string created_at;
        [SerializeField]
        public string updated_at;
		
        /// <summary>
        /// イベントクエストIDから取得する
        /// </summary>
        public static UserSubQuestDetailData GetWithQuestId(int questId)
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            UserSubQuestDetailData userSubQuestDetailData = serverDataPool.GetList(ServerDataPool.eDataType.UserSubQuestDetailData).Search("event_quest_id", questId) as UserSubQuestDetailData;
            return userSubQuestDetailData;
        }

        public override string PrimaryKey
        {
            get { return (this.id).ToString(); }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            switch (searchObject) {
            case "id":
                // An id search takes the id as a string and compares it against PrimaryKey;
                // event_quest_id takes a boxed int.
                return ((string)obj == this.PrimaryKey);
            case "event_quest_id":
                return ((int)obj == this.event_quest_id);
            default:
                return false;
            }
        }
    }
}
