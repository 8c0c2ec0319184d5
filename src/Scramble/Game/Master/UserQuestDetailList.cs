using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// List of UserQuestDetailData keyed by primary key. It supports "key", "id" and
    /// "quest_detail_id" lookups.
    /// </summary>
    public class UserQuestDetailList : AbstractList
    {
        public UserQuestDetailList()
        {
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="datas">Datas.</param>
        public override void SetData(AbstractData[] datas)
        {
            base.SetData(datas);
        }

        /// <summary>
        /// Search with the specified searchOption and searchObject.
        /// </summary>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        public override AbstractData Search( string searchOption, object searchObject )
        {
            UserQuestDetailData userQuestDetailData = new UserQuestDetailData();

            switch( searchOption )
            {
                case "key":
                // searchObject must be a boxed int. An absent key throws KeyNotFoundException.
                userQuestDetailData = this.GetDataAtKey((int)searchObject);    
                break;
                case "id":
                case "quest_detail_id":
                // For "id", the searchObject must be a string, and for "quest_detail_id" an int,
                // because of the casts in IsMatch.
                userQuestDetailData = this.GetData(searchOption, searchObject);
                break;
                default:
                userQuestDetailData = null;
                break;
            }

            return userQuestDetailData;
        }

        /// <summary>
        /// Search all with the specified searchOption and searchObject.
        /// </summary>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        public override AbstractData[] SearchAll( string searchOption, object searchObject )
        {
            UserQuestDetailData[] userQuestDetailDatas;

            switch( searchOption )
            {
                case "id":
                case "quest_detail_id":
                userQuestDetailDatas = this.GetDatas(searchOption, searchObject);
                break;
                // Unsupported options return null rather than an empty array.
                default:
                userQuestDetailDatas = null;
                break;
            }

            return userQuestDetailDatas;
        }

        /// <summary>
        /// Sort the specified sortType and sortOption.
        /// </summary>
        /// <param name="sortType">Sort type.</param>
        /// <param name="sortOption">Sort option.</param>
        public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
        {
            // Sorts a copy of the dictionary entries, then rebuilds the dictionary in that order.
            List< KeyValuePair<string, AbstractData> > list = new List< KeyValuePair<string, AbstractData> >( this.dictionary );

            switch( sortOption )
            {
                case "id":
                if( sortType == ServerDataPool.eSortType.DescendingOrder )
                {
                    list.Sort( this.IdDescCompare );
                }
                else
                {
                    list.Sort( this.IdAsceCompare );
                }
                this.dictionary.Clear();
                foreach( KeyValuePair<string, AbstractData> pair in list )
                {
                    this.dictionary.Add( pair.Key, pair.Value );
                }
                break;
                default:
                break;
            }
        }

        /// <summary>
        /// Gets the data at key.
        /// </summary>
        /// <returns>The data at key.</returns>
        /// <param name="key">Key.</param>
        private UserQuestDetailData GetDataAtKey(int key)
        {
            return (UserQuestDetailData)this.dictionary[key.ToString()];
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>The data.</returns>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        private UserQuestDetailData GetData(string searchOption, object searchObject)
        {
            UserQuestDetailData userQuestDetailData = new UserQuestDetailData();
            bool enableFlag = false;

            foreach (KeyValuePair<string, AbstractData> data in this.dictionary)
            {
                userQuestDetailData = (UserQuestDetailData)data.Value;
                if(userQuestDetailData.IsMatch(searchOption, searchObject))
                {
                    enableFlag = true;
                    break;
                }
            }

            // Without this, the last record scanned would be returned even when nothing matched.
            if (!enableFlag) {
                userQuestDetailData = null;
            }
            return userQuestDetailData;
        }

        /// <summary>
        /// Gets the datas.
        /// </summary>
        /// <returns>The datas.</returns>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        private UserQuestDetailData[] GetDatas(string searchOption, object searchObject)
        {
            // Starts at length 1, so a search with no matches returns an array holding one null.
            // Callers check element 0 or skip null entries for this reason.
            UserQuestDetailData[] userQuestDetailDatas = new UserQuestDetailData[1];
            int idx = 0;

            foreach (KeyValuePair<string, AbstractData> data in this.dictionary)
            {
                if( ((UserQuestDetailData)data.Value).IsMatch(searchOption, searchObject) )
                {
                    // Grows the array just before writing the next match.
                    if(userQuestDetailDatas.Length <= idx + 1)
                    {
                        Array.Resize(ref userQuestDetailDatas, idx + 1);
                    }
                    userQuestDetailDatas[idx] = (UserQuestDetailData)data.Value;
                    idx++;
                }
            }

            return userQuestDetailDatas;
        }

        /// <summary>
        /// Ids the desc compare.
        /// </summary>
        /// <returns>The desc compare.</returns>
        /// <param name="arg1">Arg1.</param>
        /// <param name="arg2">Arg2.</param>
        private int IdDescCompare( KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
        {
            // Descending by id. For ids 5 and 9 this gives 9 - 5 = 4, so 9 sorts first.
            return ((UserQuestDetailData)arg2.Value).id - ((UserQuestDetailData)arg1.Value).id;
        }

        /// <summary>
        /// Ids the asce compare.
        /// </summary>
        /// <returns>The asce compare.</returns>
        /// <param name="arg1">Arg1.</param>
        /// <param name="arg2">Arg2.</param>
        private int IdAsceCompare( KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
        {
            // Ascending by id. For ids 5 and 9 this gives 5 - 9 = -4, so 5 sorts first.
            return ((UserQuestDetailData)arg1.Value).id - ((UserQuestDetailData)arg2.Value).id;
        }
    }
}
