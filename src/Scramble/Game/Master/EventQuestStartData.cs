/*
 * Carries the server's reply to starting an event quest: the history id of the attempt, whether
 * matching happened, and the event point value. The pool holds it as a single record, which
 * GetData reads from index 0, and the history id serves as its primary key.
 */
namespace Scramble.Game.Master
{
    using UnityEngine;
    using Scramble.Lib.Api;

    public class EventQuestStartData : AbstractData
    {
        /// <summary>
        /// ユーザーのイベントクエスト挑戦履歴ID
        /// </summary>
        [SerializeField]
        public int user_event_quest_history_id;
        /// <summary>
        /// マッチしたかどうか
        /// </summary>
        [SerializeField]
        public bool is_matching;
        /// <summary>
        /// イベント周回ポイント
        /// </summary>
        [SerializeField]
        public int event_point;

        public override string PrimaryKey
        {
            get
            {
                return this.user_event_quest_history_id.ToString();
            }
        }

        public static EventQuestStartData GetData()
        {
            var pool = ServerDataPool.Instance;
            var data = pool.GetList(ServerDataPool.eDataType.EventQuestStartData).GetAtIdx(0) as EventQuestStartData;
            return data;
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            bool ret = false;
            switch (searchObject)
            {
                case "user_event_quest_history_id":
                    // The search value is unboxed as an int, so callers pass the history id as an
                    // int, not as its string form.
                    ret = ((int)obj == this.user_event_quest_history_id) ? true : false;
                    break;

                default:
                    break;
            }
            return ret;
        }
    }
}
