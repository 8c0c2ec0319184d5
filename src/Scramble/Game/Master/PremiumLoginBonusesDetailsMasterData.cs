/*
 * Holds one step of a premium login bonus: its title and description, the bonus it belongs to, the
 * login day count and the reward table it points to. IsMatch supports only "id".
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class PremiumLoginBonusesDetailsMasterData : AbstractData
    {
        // プライマリーキー
        public override string PrimaryKey
        {
            get
            {
                return id.ToString();
            }
        }
        
        [SerializeField]
        public int id;                          // ユニークID
        [SerializeField]
        public string title;                    // タイトル
        [SerializeField]
        public string description;              // 詳細説明
        [SerializeField]
        public int premium_login_bonus_id;      // 開催中のプレミアムログインボーナスのIDを参照する
        [SerializeField]
        public int step;                        // ログイン日数
        [SerializeField]
        public int login_reward_table_id;       // 該当するログインボーナスのIDを見る

        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Unlike most records here, "id" takes a boxed int and compares it with id directly. A
            // string such as "3" throws InvalidCastException, and other options return false.
            switch (searchObject)
            {
                case "id":
                {
                    return (int)obj == id;
                }
                default:
                    break;
            }

            return false;
        }
    }
}
