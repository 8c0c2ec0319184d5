using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// List of UserData keyed by primary key, with search and sort options limited to "key" and
    /// "user_id".
    /// </summary>
    public class UserList : AbstractList
    {
        public UserList()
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
        /// Remove the specified primaryKeys.
        /// </summary>
        /// <param name="primaryKeys">Primary keys.</param>
        public override void Remove(string[] primaryKeys)
        {
            base.Remove(primaryKeys);
        }

        /// <summary>
        /// Search with the specified searchOption and searchObject.
        /// </summary>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        public override AbstractData Search( string searchOption, object searchObject )
        {
            UserData userData = new UserData();

            switch( searchOption )
            {
                case "key":
                    // searchObject must be a boxed int. It is turned into the string key, and an
                    // absent key throws KeyNotFoundException.
                    userData = this.GetDataAtKey((int)searchObject);    
                    break;
                case "user_id":
                    userData = this.GetData(searchOption, searchObject);
                    break;
                    default:
                    userData = null;
                    break;
            }

            return userData;
        }

        /// <summary>
        /// Search all with the specified searchOption and searchObject.
        /// </summary>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        public override AbstractData[] SearchAll( string searchOption, object searchObject )
        {
            UserData[] userDatas;

            switch( searchOption )
            {
                case "user_id":
                    userDatas = this.GetDatas(searchOption, searchObject);
                    break;
                default:
                    userDatas = null;
                    break;
            }

            return userDatas;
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
                case "user_id":
                    if( sortType == ServerDataPool.eSortType.DescendingOrder )
                    {
                        list.Sort( this.IdDescCompare );
                    }
                    else
                    {
                        list.Sort( this.IdAsceCompare );
                    }
                    break;
                default:
                    break;
            }
            this.dictionary.Clear();
            foreach( KeyValuePair<string, AbstractData> pair in list )
            {
                this.dictionary.Add( pair.Key, pair.Value );
            }
        }

        /// <summary>
        /// Gets the data at key.
        /// </summary>
        /// <returns>The data at key.</returns>
        /// <param name="key">Key.</param>
        private UserData GetDataAtKey(int key)
        {
            return (UserData)this.dictionary[key.ToString()];
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns>The data.</returns>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        private UserData GetData(string searchOption, object searchObject)
        {
            UserData userData = new UserData();
            foreach (KeyValuePair<string, AbstractData> data in this.dictionary)
            {
                userData = (UserData)data.Value;
                if(userData.IsMatch(searchOption, searchObject))
                {
                    return userData;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the datas.
        /// </summary>
        /// <returns>The datas.</returns>
        /// <param name="searchOption">Search option.</param>
        /// <param name="searchObject">Search object.</param>
        private UserData[] GetDatas(string searchOption, object searchObject)
        {
            // Starts empty, so the result is an empty array when nothing matches.
            UserData[] userDatas = new UserData[0];
            int idx = 0;

            foreach (KeyValuePair<string, AbstractData> data in this.dictionary)
            {
                if( ((UserData)data.Value).IsMatch(searchOption, searchObject) )
                {
                    // Grows the array just before writing the next match.
                    if(userDatas.Length <= idx + 1)
                    {
                        Array.Resize(ref userDatas, idx + 1);
                    }
                    userDatas[idx] = (UserData)data.Value;
                    idx++;
                }
            }

            return userDatas;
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
            return ((UserData)arg2.Value).id - ((UserData)arg1.Value).id;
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
            return ((UserData)arg1.Value).id - ((UserData)arg2.Value).id;
        }
    }
}
