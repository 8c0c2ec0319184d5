/*
 * Describes a lord power-up material record, keyed by its id and tied to one lord through lord_id.
 * IsMatch accepts "id" or "lord_id", and compares each as decimal text. The static helpers read
 * the shared pool's LordMaterialMaster list in three ways: by id through the list's Search, by
 * lord through a LINQ scan over the full array, or for the common material through a fixed id.
 */
using System;
using Scramble.Lib.Api;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class LordPowerUpMaterialsMasterData : AbstractData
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
        public string name;                     // 素材名
        [SerializeField]
        public string description;              // 説明文
        [SerializeField]
        public int lord_id;                     // 対象の領主ID
        [SerializeField]
        public string image_path;               // アイテム画像のパス

        /// <summary>
        /// マスターの検索条件
        /// </summary>
        /// <param name="searchObject">プロパティの名前</param>
        /// <param name="obj">検索するオブジェクト</param>
        /// <returns>true:一致,false:不一致</returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            // Both options expect obj as a string, so lord_id 4 matches only "4". Other option
            // names return false.
            switch (searchObject)
            {
                case "id":
                    {
                            return (string)obj == PrimaryKey;
                    }
                case "lord_id":
                    {
                            return (string)obj == lord_id.ToString();
                    }
                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// データの取得
        /// </summary>
        public static LordPowerUpMaterialsMasterData GetMaster(int lord_materialsId)
        {
            LordPowerUpMaterialsMasterData ret = null;

            // The as cast gives null when no entry is found; there is no fallback.
            ret = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMaterialMaster).Search(lord_materialsId.ToString()) as LordPowerUpMaterialsMasterData;

            return ret;
        }

        /// <summary>
        /// 対象の領主IDのデータを取得
        /// </summary>
        public static LordPowerUpMaterialsMasterData GetMasterWithLordID(int lord_id)
        {
            LordPowerUpMaterialsMasterData[] tmp = GetMasterAll();

            // 当てはまる素材を探して返す
            LordPowerUpMaterialsMasterData ret = tmp.FirstOrDefault(item => item.lord_id == lord_id);

            return ret;
        }
        /// <summary>
        /// 全データの取得
        /// </summary>
        /// <returns></returns>
        public static LordPowerUpMaterialsMasterData[] GetMasterAll()
        {
            LordPowerUpMaterialsMasterData[] ret = null;
            ret = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMaterialMaster).GetDataAll<LordPowerUpMaterialsMasterData>();
            return ret;
        }

        /// <summary>
        /// 共通素材の情報を取得
        /// </summary>
        /// <returns>共通素材の情報</returns>
        public static LordPowerUpMaterialsMasterData GetCommonMaterialData()
        {
            // Behaves exactly like GetMaster, so a missing entry yields null.
            return GetMaster(10000);
        }
    }
}
