using System;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	/// <summary>
	/// Marks a title the player owns. `id` is the row key; `title_id` refers to the title master.
	/// </summary>
	[Serializable]
	public class UserTitleData : AbstractData
	{
		/// <summary>
		/// ID
		/// </summary>
		[SerializeField]
		public int id;

		/// <summary>
		/// ユーザーID
		/// </summary>
		[SerializeField]
		public int user_id;

        /// <summary>
        /// revisionV1.3.1
        /// 称号ID
        /// </summary>
        [SerializeField]
        public int title_id;

        /// <summary>
        /// 所持している称号のIDリストを取得する
        /// </summary>
        /// <returns></returns>
        public static int[] GetHaveTitleIDs()
        {
            UserTitleData[] data = null;
            // Reads all owned-title rows from the shared pool on every call.
            data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserTitleData).GetDataAll<UserTitleData>();
            // Ids are returned as stored, in list order. Duplicates are kept if rows repeat a
            // `title_id`.
            return data.Select(x => x.title_id).ToArray();
        }

        /// <summary>
        /// 所持していない称号のIDリストを取得する
        /// </summary>
        /// <returns></returns>
        public static int[] GetNotHaveTitleIDs()
        {
            TitleMasterData[] titleMaster = TitleMasterData.GetMasterAll();
            int[] haveIds = GetHaveTitleIDs();
            // Master ids are compared against owned `title_id` values. Each `Contains` call scans
            // the owned array, so the cost is master count × owned count.
            int[] notHaveIds = titleMaster.Select(x => x.id).Where(id => !haveIds.Contains(id)).ToArray();
            return notHaveIds;
        }

		/// <summary>
		/// プライマリキー
		/// </summary>
		public override string PrimaryKey
		{
			get { return (this.id).ToString(); }
		}

		/// <summary>
		/// 指定したデータが一致するかどうか判定する
		/// </summary>
		/// <returns>
		/// true:一致、false不一致
		/// </returns>
		/// <param name='searchObject'>
		/// 検索項目
		/// </param>
		/// <param name='obj'>
		/// 検索対象
		/// </param>
		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject)
			{
			case "id":
				// Only "id" is supported, and it must be passed as a string that is compared with
				// `PrimaryKey`.
				return ((string)obj == this.PrimaryKey);
			default:
				return false;
			}
		}
	}
}
