/*
 * Item summary row giving display names and descriptions for an item type. ItemTypeENum
 * reinterprets item_type as RewardMasterData.eRewardType. GetMaster selects by item_type, not by
 * id, scanning every row of ServerDataPool's ItemSummaryData list.
 */
using UnityEngine;
using System;
using System.Linq;

using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// アイテムサマリーズ
    /// アイテムサーバ経由で変動する。
    /// </summary>
    [Serializable]
	public class ItemSummariesMasterData : AbstractData
	{
   
		#region == Paremeters ==
		#region Items
		/// <summary>
		/// ID
		/// </summary>
		[SerializeField]
		public int id;

        /// <summary>
        /// アイテムタイプ
        /// </summary>
        [SerializeField]
        public int item_type;

		/// <summary>
		/// アイテム名
        /// 表示用
		/// </summary>
		[SerializeField]
		public string name;
        /// <summary>
        /// アイテム情報説明文
        /// </summary>
		[SerializeField]
		public string description;
        /// <summary>
        /// アイテムタイプ情報説明文
        /// </summary>
        [SerializeField]
        public string summary_title;

        /// <summary>
        /// アイテムタイプ名
        /// 表示用
        /// </summary>
        [SerializeField]
        public string item_type_name;

		#endregion
		#endregion
		#region == Properties ==

        /// <summary>
        /// アイテムタイプ列挙体
        /// </summary>
        public RewardMasterData.eRewardType ItemTypeENum 
        {
            // There is no range check; an item_type without a named member yields an unnamed enum
            // value.
            get { return (RewardMasterData.eRewardType)item_type; }
        }
		#endregion

		#region == OVERRIDE ==
		/// <summary>
		/// 一意を表すキー文字列を返します。
		/// </summary>
		/// <value></value>
		public override string PrimaryKey
		{
			get
			{
				return id.ToString();
			}
		}

		/// <summary>
		/// 一意を表すキーを指定したオブジェクトと比較します。
		/// </summary>
		/// <param name="searchObject"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool IsMatch(string searchObject, object obj)
		{

			switch (searchObject)
			{
				case "id":
					// The "id" option needs a string while "item_type" needs a boxed int; passing
					// the other type makes the cast throw.
					return ((string)obj == this.PrimaryKey);

                case "item_type":
                    return ((int)obj == this.item_type);
				default:
					return false;
			}
		}
		#endregion
		#region == PublicFunctions ==
		/// <summary>
		/// アイテムタイプを指定して、マスターデータを取得する
		/// </summary>
		/// <param name="itemTypeId"></param>
		/// <returns></returns>
		public static ItemSummariesMasterData GetMaster(int itemTypeId)
		{
            ItemSummariesMasterData rt = null;

            // GetDataAll must return an array, not null, because FirstOrDefault below rejects a
            // null source.
            ItemSummariesMasterData[] itemSummaries = 
                    ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ItemSummaryData).GetDataAll<ItemSummariesMasterData>();
            
            // Returns the first row with that type, or null; when several rows share a type, the
            // rest are ignored.
            rt = itemSummaries.FirstOrDefault(x => x.item_type == itemTypeId);

			return rt;
		}

		#endregion
	}
}
