using UnityEngine;
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class LoginBonusRewardTableMasterList : AbstractList
	{
        /// <summary>
        /// データをセット
        /// </summary>
        /// <param name="datas"></param>
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }
        /// <summary>
        /// ※非推奨
        /// </summary>
        /// <param name="searchOption"></param>
        /// <param name="searchObject"></param>
        /// <returns></returns>
        public override AbstractData Search(string searchOption, object searchObject)
        {
            // For "id" a miss returns null. Any other option returns
            // null.
            LoginBonusRewardTableMasterData rt = new LoginBonusRewardTableMasterData();
            switch (searchOption)
            {
                case "id":
                    rt = GetLoginBonusRewardTableMasterDataAtId((int)searchObject);
                    break;
                default:
                    rt = null;
                    break;
            }
            return rt;
        }

		/// <summary>
		/// 一覧を探す
		/// </summary>
		/// <param name="searchOption"></param>
		/// <param name="searchObject"></param>
		/// <returns></returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			LoginBonusRewardTableMasterData[] rt;
			switch (searchOption)
			{
				case "bonus_table_id":
                    // Rows of the bonus table are those whose login_bonus_id is the boxed int
                    // given. With no match the result is an empty array.
                    rt = GetLoginBonusRewardTableMasterDataTableAtTableId(searchObject);
					break;
				default:
					rt = null;
					break;
			}
			return rt;
		}

		/// <summary>
		/// 探索オプションを使ってソートする
		/// </summary>
		/// <param name="sortType"></param>
		/// <param name="sortOption"></param>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{

		}



        #region == PrivateFunctions ==
        private LoginBonusRewardTableMasterData GetLoginBonusRewardTableMasterDataAtId(int id)
        {
            LoginBonusRewardTableMasterData rt = new LoginBonusRewardTableMasterData();
            foreach (KeyValuePair<string, AbstractData> item in dictionary)
            {
                rt = (LoginBonusRewardTableMasterData)item.Value;
                if (rt.IsMatch("id", id))
                {
                    return rt;
                }
            }
            return null;
		}

		/// <summary>
		/// 複数件データのシーク
		/// </summary>
		/// <param name="tableId"></param>
		/// <returns></returns>
        private LoginBonusRewardTableMasterData[] GetLoginBonusRewardTableMasterDataTableAtTableId(object tableId)
		{
            LoginBonusRewardTableMasterData[] rt = new LoginBonusRewardTableMasterData[0];
			int idx = 0;

			foreach(KeyValuePair<string, AbstractData> item in dictionary)
			{
                if (((LoginBonusRewardTableMasterData)item.Value).IsMatch("login_bonus_id", tableId))
				{
					if((rt.Length) <= (idx + 1))
					{
						// The array grows to idx+1 for each match.
						Array.Resize(ref rt, idx + 1);
					}
                    rt[idx] = (LoginBonusRewardTableMasterData)item.Value;
					idx++;
				}
			}

			return rt;
		}
        #endregion
	}
}
