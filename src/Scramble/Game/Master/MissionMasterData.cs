/*
 * Holds one mission row: its description, deck and clear conditions with counts and target ids, a
 * completion condition type and value, and a required count. It is keyed by the id as decimal
 * text, and IsMatch supports only the "id" option.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master {
    [Serializable]
    public class MissionMasterData : AbstractData {
        // プライマリーキー
        public override string PrimaryKey {
            get
            {
                return id.ToString();
            }
        }

        [SerializeField]
        public int id;
        [SerializeField]
        public string description;
        [SerializeField]
        public int deck_conditions;
        [SerializeField]
        public int deck_conditions_num;
        [SerializeField]
        public int deck_conditions_target_id;
        [SerializeField]
        public int clear_conditions;
        [SerializeField]
        public int clear_conditions_num;
        [SerializeField]
        public int clear_conditions_target_id;
        [SerializeField]
        public string complete_condition_type; //クリア条件種別
        [SerializeField]
        public int complete_condition_value; //クリア条件値
        [SerializeField]
        public int required_count; //クリア必要数

        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // obj must be text, so "7" matches id 7. A boxed int throws InvalidCastException, and
            // any other option returns false.
            switch (searchObject)
            {
                case "id":
                {
                    return (string)obj == PrimaryKey;
                }
                default:
                    break;
            }

            return false;
        }
    }
}
