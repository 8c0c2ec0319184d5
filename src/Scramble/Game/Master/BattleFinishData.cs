/*
 * Holds the result data of one finished battle. GetData reads the entry at index 0 of the pool's
 * BattleFinishData list. The key is fixed at "0" and IsMatch accepts any search, so the list works
 * with a single record.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
    [Serializable]
    public class BattleFinishData : AbstractData {
        /// <summary>バトルID</summary>
        [UnityEngine.SerializeField]
        public string battle_id;
        /// <summary>宝箱ID1</summary>
        [UnityEngine.SerializeField]
        public int treasure_box_id;
        /// <summary>宝箱解錠ジェム</summary>
        [UnityEngine.SerializeField]
        public int treasure_box_open_cost;
        /// <summary>戦闘前アリーナランク</summary>
        [UnityEngine.SerializeField]
        public int arena_rank;
        /// <summary>戦闘前のアリーナ最高ランク</summary>
        [UnityEngine.SerializeField]
        public int max_arena_rank;
        /// <summary>ギルドイベントフラグ</summary>
        [UnityEngine.SerializeField]
        public bool is_guild_event;
        /// <summary>イベントクエストID１</summary>
        [UnityEngine.SerializeField]
        public string event_quest_id;
        /// <summary>レベルアップキャンペーン宝箱獲得フラグ</summary>
        [UnityEngine.SerializeField]
        public bool is_campaign_box;
        /// <summary>獲得条件を満たしているキャンペーンID</summary>
        [UnityEngine.SerializeField]
        public int[] campaign_ids;

        /// <summary>
        /// Returns null when the item at index 0 is not a BattleFinishData.
        /// </summary>
        public static BattleFinishData GetData()
        {
            ServerDataPool pool = ServerDataPool.Instance;
            BattleFinishData data = pool.GetList(ServerDataPool.eDataType.BattleFinishData).GetAtIdx(0) as BattleFinishData;

            return data;
        }

        /// <summary>
        /// Every instance reports the same key, so the records cannot be told apart by key.
        /// </summary>
        public override string PrimaryKey
        {
            get { return "0"; }
        }

        /// <summary>
        /// Accepts any option and object, so the first record examined is always a match.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            return true;
        }
    }
}
