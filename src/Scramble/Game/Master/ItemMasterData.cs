/*
 * Item master row read from ServerDataPool's ItemMasterData list: id, name, description, type,
 * effect type, stack limit and image path. The raw effect_type int is exposed as eEffectType,
 * PrimaryKey is the id in decimal form, and GetMaster fetches one row by that key.
 */
using UnityEngine;
using System;

namespace Scramble.Game.Master
{
	/// <summary>
	/// アイテム一覧
	/// アイテムサーバ経由で変動する。
	/// </summary>
	[Serializable]
	public class ItemMasterData : AbstractData
	{
        #region == EumPara ==
        /// <summary>
        /// 効果種別
        /// </summary>
		[Serializable]
        public enum eEffectType
        {
			/// <summary>
			/// Stamina is the only named effect in this enum, and Max is -1.
			/// </summary>
			Stamina = 1,
            
            Max = -1
        }
        #endregion

        #region == Paremeters ==
        #region Items
        /// <summary>
        /// ID
        /// </summary>
        [SerializeField]
        public int id;

        /// <summary>
        /// アイテム名
        /// </summary>
        [SerializeField]
        public string name;

        /// <summary>
        /// アイテム情報説明文
        /// </summary>
        [SerializeField]
        public string description;

        /// <summary>
        /// アイテム種別
        /// </summary>
        [SerializeField]
        public int item_type;

        /// <summary>
        /// エフェクト種別
        /// </summary>
        [SerializeField]
        public int effect_type;

        /// <summary>
        /// 最大保有数
        /// </summary>
        [SerializeField]
        public int max_stack;

        /// <summary>
        /// アイテムの画像パス
        /// </summary>
        [SerializeField]
        public string image_path;
		
		#endregion
        #endregion

        #region == Properties ==

        /// <summary>
        /// 効果
        /// </summary>
        public eEffectType enum_effect_type
        {
            // This is a plain cast: an int with no named member, such as 2, comes through as an
            // unnamed enum value without error.
            get { return (eEffectType) effect_type; }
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
					// obj must be a string; it matches when it equals the id's decimal text, for
					// example "5" for id 5.
					return ((string)obj == this.PrimaryKey);
				default:
					return false;
			}
		}
        #endregion
        #region == PublicFunctions ==
        /// <summary>
        /// 主キーを指定して、マスターデータを取得する
        /// </summary>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public static ItemMasterData GetMaster(int itemId)
        {
            ItemMasterData rt = null;

            AbstractList list = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.ItemMasterData);
            // Search gets the id as text, the form PrimaryKey uses; the as cast returns null for
            // items of another type.
            rt = list.Search(itemId.ToString()) as ItemMasterData;

            return rt;
        }

        #endregion
    }
}
