/*
 * Holds one row of a lord power-up cost table: for a lord and a level, the memo count and gold
 * required. Lookups go through GetMasterAll, which pulls every row of the pool's
 * LordPowerUpTableMaster list. GetDataAtLevelAndLord then filters that array on both lord and
 * level.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;
using System.Linq;

namespace Scramble.Game.Master
{
    [Serializable]
    public class LordPowerUpTableMasterData : AbstractData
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
        public int id; // ユニークID
        [SerializeField]
        public int lord_id; // 対応する領主のID
        [SerializeField]
        public int level; // 必要なレベル
        [SerializeField]
        public int need_memo; // 必要なメモの数
        [SerializeField]
        public int pay_gold; // 必要な金貨

        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Matches "id" or "level" against decimal text. lord_id has no option here, which is
            // why the combined lookup filters with LINQ instead.
            switch (searchObject)
            {
                case "id":
                {
                    return (string)obj == PrimaryKey;
                }
                case "level":
                {
                    return (string)obj == level.ToString();
                }
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// データの取得
        /// </summary>
        public static LordPowerUpTableMasterData GetDataAtLevelAndLord(int lordId, int level)
        {
            LordPowerUpTableMasterData[] tmp = GetMasterAll();

            // 当てはまるレベルを探して返す
            LordPowerUpTableMasterData ret = tmp.FirstOrDefault(x => x.lord_id == lordId && x.level == level);

            return ret;
        }

        /// <summary>
        /// Returns all rows as a typed array, in the order GetDataAll yields them.
        /// </summary>
        public static LordPowerUpTableMasterData[] GetMasterAll()
        {
            LordPowerUpTableMasterData[] ret = null;
            ret = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordPowerUpTableMaster).GetDataAll<LordPowerUpTableMasterData>();
            return ret;
        }
    }
}
