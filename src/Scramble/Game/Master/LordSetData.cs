/*
 * Records which part ids a lord uses at a given set level, keyed by id. GetLordMasterData follows
 * lord_id into the shared lord master list, and IsMatch supports only the "id" option.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    /// <summary>
    /// 領主セットテーブルデータ
    /// </summary>
    [Serializable]
    public class LordSetData : AbstractData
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
        public int id;						// ユニークID
		[SerializeField]
		public int lord_id;					// 対応する領主
		[SerializeField]
		public int level;					// セットのレベル
		[SerializeField]
		public int lord_head_id;			// 頭部パーツのモデル名
		[SerializeField]
		public int lord_upper_wear_id;		// 上着パーツのモデル名
		[SerializeField]
		public int lord_lower_wear_id;      // 下着パーツのモデル名
		[SerializeField]
		public int lord_leg_id;				// 足パーツのモデル名
		[SerializeField]
		public int lord_weapon_id;			// 武器パーツのモデル名
		[SerializeField]
		public int lord_accessory_id;		// アクセサリーのモデル名

		/// <summary>
		/// 対応する領主のマスターデータを取得
		/// </summary>
		/// <returns>領主マスターデータ</returns>
		public LordMasterData GetLordMasterData()
		{
			// Unlike LordMasterData.GetMaster there is no fallback: an unknown lord_id yields
			// null.
			return ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).Search(lord_id.ToString()) as LordMasterData;
		}

		/// <summary>
		/// マスターの検索条件
		/// </summary>
		/// <param name="searchObject">プロパティの名前</param>
		/// <param name="obj">検索するオブジェクト</param>
		/// <returns>true:一致,false:不一致</returns>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool match = false;

			// obj must be a boxed int here, not the string form other records expect. A string
			// throws InvalidCastException, and null throws NullReferenceException when unboxed.
			switch (searchObject)
			{
				case "id":
					{
						match = (((int)obj) == this.id) ? true : false;
					}
					break;
				default:
					break;
			}

			return match;
		}
    }
}
