/*
 * Holds one ultimate-spell master row as loaded into ServerDataPool, keyed by id. IsMatch supplies
 * the id and name tests that UltimateSpellMasterList's scans use, and GetMaster fetches a row by
 * primary key, substituting an empty row when none is found.
 */
using System;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class UltimateSpellMasterData : AbstractData
    {
        [SerializeField] public int id; // 内部用ID
        [SerializeField] public string name; // 奥義の名前
        [SerializeField] public string description; // 説明文
        [SerializeField] public int unlock_level; // 解放戦役ステージのレベル
        [SerializeField] public int recast_time; // リキャストタイム
        [SerializeField] public int unit_id; // スキルキャストユニットのID
        [SerializeField] public int card_id; // UI表示用のカードID
        [SerializeField] public int sortie_range; // 出撃コスト上がり幅
        
        /// <summary>
        /// 各テーブルの主キー取得
        /// </summary>
        /// <returns></returns>
        public override string PrimaryKey
        {
            get { return id.ToString(); }
        }

        /// <summary>
        /// 条件一致判定
        /// </summary>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">Object</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool isMatch = false;
			switch (searchObject)
			{
                case "id":
                    // Convert.ToInt32 accepts an int or a numeric string alike, so "12" and 12
                    // both match id 12; a non-numeric string throws FormatException.
                    if (Convert.ToInt32(obj) == id) isMatch = true;
                    else isMatch = false;
                    break;
				//名前が一致
				case "name":
                    isMatch = (obj.ToString() == name);
					break;
				default:
					break;
			}

			return isMatch;
		}

        /// <summary>
        /// 主キーでマスターデータ取得
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        public static UltimateSpellMasterData GetMaster(int primaryKey)
        {
            // A missing row yields a fresh default instance rather than null, so callers can read
            // its fields without a null check; that instance has id 0 and null strings.
            UltimateSpellMasterData data = null;

            // サーバーデータ取得
            UltimateSpellMasterList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UltimateSpellMasterData) as UltimateSpellMasterList;

            // マスター取得
            data = list.Search(primaryKey.ToString()) as UltimateSpellMasterData;

            // 取得できていない場合、空のデータを返す
            if (data == null) return new UltimateSpellMasterData();

            // データ返却
            return data;
        }
    }
}
