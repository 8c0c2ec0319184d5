/*
 * Holds one row of the matching rank balance table. For a table id and a rating difference, it
 * stores the rank point and reward rates and the treasure box chances for a win, draw or loss.
 * MatchingRankBalanceList uses IsMatch to find rows. The type IsMatch expects for obj depends on
 * the option: text for "id", and a boxed int for "table_id" and "difference".
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class MatchingRankBalanceData : AbstractData
    {
        // プライマリーキー
        public override string PrimaryKey
        {
            get
            {
                // Decimal text of id, which is the form the "id" option compares against.
                return id.ToString();
            }
        }
        
        /// <summary>
        /// ユニークID
        /// </summary>
        [SerializeField]
        public int id;

        /// <summary>
        /// どの試合内容かのID
        /// </summary>
        [SerializeField]
        public int table_id;

        /// <summary>
        /// レート差
        /// </summary>
        [SerializeField]
        public int difference;

        /// <summary>
        /// 勝利時のランクポイント割合
        /// </summary>
        [SerializeField]
        public float win_rank_point_rate;

        /// <summary>
        /// 引き分け時のランクポイント割合
        /// </summary>
        [SerializeField]
        public float draw_rank_point_rate;

        /// <summary>
        /// 敗北時のランクポイント割合
        /// </summary>
        [SerializeField]
        public float lose_rank_point_rate;

        /// <summary>
        /// 勝利時の報酬割合
        /// </summary>
        [SerializeField]
        public float win_reward_rate;

        /// <summary>
        /// 引き分け時の報酬割合
        /// </summary>
        [SerializeField]
        public float draw_reward_rate;

        /// <summary>
        /// 敗北時の報酬割合
        /// </summary>
        [SerializeField]
        public float lose_reward_rate;

        /// <summary>
        /// 勝利時のフリー宝箱出現確率
        /// </summary>
        [SerializeField]
        public float win_free_treasure_box_rate;

        /// <summary>
        /// 引き分け時のフリー宝箱出現確率
        /// </summary>
        [SerializeField]
        public float draw_free_treasure_box_rate;
        
        /// <summary>
        /// 敗北時のフリー宝箱出現確率
        /// </summary>
        [SerializeField]
        public float lose_free_treasure_box_rate;
        
        /// <summary>
        /// 勝利時のスタミナ宝箱出現確率
        /// </summary>
        [SerializeField]
        public float win_stamina_treasure_box_rate;
        
        /// <summary>
        /// 引き分け時のスタミナ宝箱出現確率
        /// </summary>
        [SerializeField]
        public float draw_stamina_treasure_box_rate;

        /// <summary>
        /// 敗北時のスタミナ宝箱出現確率
        /// </summary>
        [SerializeField]
        public float lose_stamina_treasure_box_rate;

        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Passing an int for "id", or a string for "table_id" or "difference", throws
            // InvalidCastException. For example, a row with difference 100 matches
            // IsMatch("difference", 100), but IsMatch("difference", "100") throws. Unknown option
            // names return false.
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
                case "difference":
                {
                    return (int)obj == this.difference;
                }
                default:
                    break;
            }

            return false;
        }
    }
}
