/*
 * Holds one player's progress row for a trophy as loaded into ServerDataPool, and answers display
 * and lookup questions about it. The display properties prefer the row's own title, description,
 * category and required count, and fall back to the TrophyMasterData row found by trophy_id, which
 * GetMaster looks up and caches. The static helpers pull the TrophyUserData list from the pool,
 * filter it by trophy id or category, and sort it by status and then by master order. IsMatch
 * supplies the per-row tests that TrophyUserList's scans call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class TrophyUserData : AbstractData
    {
        /// <summary>
        /// Values start at 1, and their numbers are the sort key in GetWithCategory, so Completed
        /// rows come first, then Challenging, Received and Expired.
        /// </summary>
        public enum eStatus
        {
            Completed = 1,
            Challenging,
            Received,
            Expired,
        }

        [SerializeField] public string title;
        [SerializeField] public string description;
        [SerializeField] public int category;
        [SerializeField] public int trophy_id;
        [SerializeField] public int count;
        [SerializeField] public int required_count;
        [SerializeField] public bool is_new;
        [SerializeField] public string status;
        [SerializeField] public long closed_at;
        [SerializeField] public long updated_at;
        /// <summary>
        /// Set by the first GetMaster call that finds a row; a null lookup is not stored, so the
        /// pool is searched again on the next call.
        /// </summary>
        private TrophyMasterData m_masterCache;
        
        #region Display

        public string title_disp
        {
            get
            {
                return title != null && title != string.Empty ? title : GetMaster().title;
            }
        }

        public string description_disp
        {
            get
            {
                return description != null && description != string.Empty ? description : GetMaster().description;
            }
        }

        public TrophyMasterData.eCategoryType category_type
        {
            get
            {

                // A stored category of 0 means unset: category 0 with a master category of Daily
                // yields Daily, while a nonzero stored value is cast directly and the master is
                // not read.
                return (TrophyMasterData.eCategoryType) (category != 0 ? category : (int) (GetMaster().category_type));
            }
        }
        
        public int required_count_disp
        {
            get
            {
                // Zero counts as unset, so a row whose required_count is 0 always shows the
                // master's count.
                return required_count != 0 ? required_count : GetMaster().required_count;
            }
        }

        public eStatus TrophyStatus
        {
            get
            {
                // Any status string outside the four cases, including null, maps to Expired.
                switch (status)
                {
                    case "challenging" :
                        return eStatus.Challenging;
                    case "completed" :
                        return eStatus.Completed;
                    case "received" :
                        return eStatus.Received;
                    case "expired":
                        return eStatus.Expired;
                    default:
                        return eStatus.Expired;
                }
            }
        }

        public bool is_finished
        {
            get
            {
                // Only a strictly positive remaining span counts as open; zero or negative seconds
                // report the trophy as finished.
                var leftTimeSpan = RealTimeManager.LeftTimeSpan((ulong)this.closed_at);
                if (0 < leftTimeSpan.TotalSeconds)
                {
                    return false;
                }

                return true;
            }
        }

        public bool isClear
        {
            get
            {
                return (this.status == "completed");
            }
        }
        
        public int reward_id
        {
            get
            {
                return GetMaster().reward_id1;
            }
        }

        public int order
        {
            get
            {
                return GetMaster().order;
            }
        }

        public string trophy_type
        {
            get { return GetMaster().trophy_type; }
        }

        /// <summary>
        /// マスターデータをを取得します
        /// </summary>
        /// <returns>The master.</returns>
        public TrophyMasterData GetMaster()
        {
            if (m_masterCache != null) { return m_masterCache; }
            ServerDataPool dataPool = ServerDataPool.Instance;
            m_masterCache = dataPool.GetList(ServerDataPool.eDataType.TrophyMasterData).Search(trophy_id.ToString()) as TrophyMasterData;
            return m_masterCache;
        }

        #endregion

        /// <summary>
        /// トロフィー全文取得
        /// </summary>
        /// <param name="trophyId"></param>
        /// <returns></returns>
        public static TrophyUserData GetWithTrophyId(int trophyId)
        {
            ServerDataPool dataPool = ServerDataPool.Instance;
            // Goes through the "trophyId" case of TrophyUserList.Search, a linear scan that
            // returns the first matching row or null.
            TrophyUserData data = dataPool.GetList(ServerDataPool.eDataType.TrophyUserData).Search("trophyId", trophyId) as TrophyUserData;
            return data;
        }

        /// <summary>
        /// トロフィー全文取得
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static TrophyUserData[] GetWithCategory(TrophyMasterData.eCategoryType category)
        {
            ServerDataPool dataPool = ServerDataPool.Instance;
            var list = dataPool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;
            // Special trophies are chosen by membership in the event page's event_trophy_ids
            // rather than by their category, and this branch yields null when there is no event
            // page data.
            if (category == TrophyMasterData.eCategoryType.Special)
            {
                var eventPageList = EventPageData.GetData();
                if (eventPageList == null) return null;
                var allItems = list.GetDataAll<TrophyUserData>();
                var selectedItems = allItems.Where(item => (eventPageList.event_trophy_ids.Contains(item.trophy_id)));
                // Enumerable.OrderBy is a stable sort, so the second OrderBy makes status the
                // primary key while rows of equal status keep master order; two Challenging rows
                // with order 5 and 2 come out as 2, 5, after all Completed rows.
                var value = selectedItems
                    .OrderBy(item => item.order)
                    .OrderBy(item => (int) item.TrophyStatus)
                    .ToArray();
                return value;
            }
            else
            {
                // SearchAll returns null when no row matches, and the guard passes that null
                // straight back to the caller.
                TrophyUserData[] datas = list.SearchAll("categoryType", category) as TrophyUserData[];
                if (datas != null && datas.Length > 0)
                {
                    datas = datas
                        .OrderBy(item => item.order)
                        .OrderBy(item => (int) item.TrophyStatus)
                        .ToArray();
                    // Drops Daily rows whose trophy_type is "repeat"; GetStationaryDailyData
                    // returns such a row on its own.
                    datas = datas
                        .Where(item => item.category_type != TrophyMasterData.eCategoryType.Daily || item.trophy_type != "repeat")
                        .ToArray();
                }
                return datas;
            }
        }

        /// <summary>
        /// 常設トロフィー取得
        /// </summary>
        /// <returns></returns>
        public static TrophyUserData GetStationaryDailyData()
        {
            ServerDataPool dataPool = ServerDataPool.Instance;
            var list = dataPool.GetList(ServerDataPool.eDataType.TrophyUserData) as TrophyUserList;
            // Uses the same category search without the sort or the repeat filter, so the first
            // "repeat" row in list order is returned, or null when there is none.
            TrophyUserData[] datas = list.SearchAll("categoryType", TrophyMasterData.eCategoryType.Daily) as TrophyUserData[];
            if (datas == null) return null;
            var value = datas
                .FirstOrDefault(item => item.trophy_type == "repeat");
            return value;
        }

        public static int GetMaxList()
        {
            var list = new List<int>();
            var normals = GetWithCategory(TrophyMasterData.eCategoryType.Normal);
            var dailys = GetWithCategory(TrophyMasterData.eCategoryType.Daily);
            var weeklys = GetWithCategory(TrophyMasterData.eCategoryType.Weekly);
            var specials = GetWithCategory(TrophyMasterData.eCategoryType.Special);
            if (normals != null) list.Add(normals.Length);
            if (dailys != null) list.Add(dailys.Length);
            if (weeklys != null) list.Add(weeklys.Length);
            if (specials != null) list.Add(specials.Length);
            // Returns the largest category length: 10 normal, 3 daily, no weekly and 4 special
            // give 10. At least one category must yield an array, because Max over an empty list
            // throws InvalidOperationException.
            return list.Select(item => item).Max();
        }

        /// <summary>
        /// 各テーブルの主キー取得
        /// </summary>
        /// <returns></returns>
        public override string PrimaryKey
        {
            get { return Index.ToString(); }
        }

        /// <summary>
        /// 条件一致判定
        /// </summary>
        /// <param name="searchObject"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool IsMatch(string searchObject, object obj)
        {
            var isMatch = false;
            switch (searchObject)
            {
                case "trophyId":
                    // Each case unboxes obj with a direct cast, so the caller must pass the exact
                    // boxed type (int, int, bool, eCategoryType); unknown keys fall through to
                    // false.
                    return ((int)obj == this.trophy_id);

                case "id":
                    return ((int)obj == this.Index);

                case "isClear":
                    return ((bool)obj == this.isClear);

                case "categoryType":
                    // category_type may read the master, so category searches can trigger
                    // GetMaster lookups for rows whose stored category is 0.
                    return ((TrophyMasterData.eCategoryType)obj == this.category_type);
            }

            return isMatch;
        }
    }
}
