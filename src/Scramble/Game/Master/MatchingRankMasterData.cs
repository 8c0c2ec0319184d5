/*
 * Holds one matching rank tier. It stores the tier's table, rank, display name and image, the
 * points shown and needed, the point change for each result, promotion and demotion amounts, and
 * matching limits. PrimaryKey is the id as decimal text. IsMatch supports "id" with a string value
 * and "table_id" with a boxed int.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class MatchingRankMasterData : AbstractData
    {
        // プライマリーキー
        public override string PrimaryKey
        {
            get {
                return id.ToString();
            }
        }

        [SerializeField]
        public int id;                          // ID
        [SerializeField]
        public int table_id;                    // どの試合内容か
        [SerializeField]
        public int tier;                        // ランク
        [SerializeField]
        public string name;                     // ランク名
        [SerializeField]
        public string image_url;                // 画像URL
        [SerializeField]
        public int rating_point;                // 表示用のポイント
        [SerializeField]
        public int required_point;              // 必要なポイント
        [SerializeField]
        public int win_change_point;            // 勝利時の変動ポイント
        [SerializeField]
        public int draw_change_point;           // 引き分け時の変動ポイント
        [SerializeField]
        public int lose_change_point;           // 敗北時の変動ポイント
        [SerializeField]
        public int promotion_bonus;             // 昇格時のボーナス
        [SerializeField]
        public int demotion_onus;               // 降格時のボーナス
        [SerializeField]
        public int matching_upper_limit;        // マッチング時の上限
        [SerializeField]
        public int matching_lower_limit;        // マッチング時の下限

        public override bool IsMatch(string searchObject, object obj)
        {
            // An int for "id", or a string for "table_id", throws InvalidCastException. For
            // example, table_id 2 matches IsMatch("table_id", 2). Other option names return false.
            switch (searchObject)
            {
                case "id":
                {
                    return (string)obj == PrimaryKey;
                }
                case "table_id":
                {
                    return (int)obj == this.table_id;
                }
                default:
                    break;
            }

            return false;
        }
    }
}
