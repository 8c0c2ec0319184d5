/*
 * Stores the player's owned cards keyed by user card id, and offers filtered and sorted views,
 * lookups by option string, and id ordering. SetData also feeds the shared new-adding list in
 * UserCardData: it marks each card_id flagged is_new and saves that list to storage. Lookups scan
 * the dictionary in enumeration order and cast every value to UserCardData. Sort reorders by
 * clearing the dictionary and re-adding the sorted entries.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;
using Scramble.Game.Api.Data.Sorting;

namespace Scramble.Game.Master
{
    ///////////////////////////////////////////////////////
    public class UserCardList : AbstractList
    {
        //-------------------------------------------------------------------------
        public UserCardList()
            : base()
        {
        }

        /// <summary>
        /// Filters first, then sorts with the option's comparer, then lets the filter post-process
        /// the sorted array. The filter therefore sees cards in their final order.
        /// </summary>
        public UserCardData[] GetCardList( UserCardDataFilterOption filter, UserCardDataSortOption sort )
        {
            List<UserCardData> list = new List<UserCardData>();

            foreach ( KeyValuePair<string, AbstractData> item in this.dictionary )
            {
                var cardData = item.Value as UserCardData;
                // Casts with as, so an entry of any other type reaches the filter as null.
                if ( filter.IsMatch( cardData ) )
                {
                    list.Add( cardData );
                }
            }

            list.Sort( sort.GetComparer() );
            return filter.AfterFilter( list.ToArray() );
        }

        //-------------------------------------------------------------------------
        public override void SetData( AbstractData[] datas )
        {
            base.SetData( datas );
            // Runs after the base store, so GetDataAll already returns the new cards.
            SetNewAddingFlag();
        }

        public void SetNewAddingFlag()
        {
            UserCardData[] cards = GetDataAll<UserCardData>();
            // With no cards, it returns before saving, so storage is not rewritten.
            if ( cards.Length == 0 )
            {
                return;
            }

            foreach ( UserCardData card in cards )
            {
                if ( card.is_new == true )
                {
                    // Adds card_id, not the user card id, so two owned copies of one card count as
                    // one entry.
                    UserCardData.AddNewAddingUserCardId( card.card_id );
                }
            }

            // A single save after the loop persists every card added above.
            UserCardData.SaveStrageAddingCard();
        }

        //-------------------------------------------------------------------------
        public override AbstractData Search( string searchOption, object searchObject )
        {
            UserCardData data = new UserCardData();
            switch ( searchOption )
            {
                case "key":
                    // "key" expects a boxed int primary key. "card_master_id" returns the first
                    // owned copy of that master card.
                    data = GetUserCardDataAtKey( (int)searchObject );
                    break;
                case "id":
                    data = GetUserCardDataAtId( (int)searchObject );
                    break;
                case "card_master_id":
                    data = GetUserCardDataAtCardMasterId( (int)searchObject );
                    break;
                default:
                    data = null;
                    break;
            }
            return data;
        }

        //-------------------------------------------------------------------------
        public override AbstractData[] SearchAll( string searchOption, object searchObject )
        {
            UserCardData[] data;
            switch ( searchOption )
            {
                case "id":
                    // Both options return an empty array, not null, when nothing matches. Unknown
                    // options return null.
                    data = GetUserCardDatasAtId( searchObject );
                    break;
                case "user_id":
                    data = GetUserCardDatasAtUserId( searchObject );
                    break;
                default:
                    data = null;
                    break;
            }
            return data;
        }

        //-------------------------------------------------------------------------
        public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
        {
            List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>( this.dictionary );

            switch ( sortOption )
            {
                case "id":
                    if ( sortType == ServerDataPool.eSortType.DescendingOrder )
                    {
                        list.Sort( IdDescCompare );
                    } else
                    {
                        list.Sort( IdAsceCompare );
                    }
                    break;
                default:
                    break;
            }
            // Clearing and refilling carries the sorted order into the dictionary. An unknown
            // option refills it with the same entries.
            this.dictionary.Clear();
            foreach ( KeyValuePair<string, AbstractData> pair in list )
            {
                this.dictionary.Add( pair.Key, pair.Value );
            }
        }

        //-------------------------------------------------------------------------
        private UserCardData GetUserCardDataAtKey( int key )
        {
            // Reads the entry stored under the key's string form. A missing key is handled by the
            // indexer, not returned as null.
            return (UserCardData)this.dictionary[key.ToString()];
        }

        //-------------------------------------------------------------------------
        private UserCardData GetUserCardDataAtId( int id )
        {
            UserCardData data = new UserCardData();
            foreach ( KeyValuePair<string, AbstractData> userCardData in this.dictionary )
            {
                data = (UserCardData)userCardData.Value;
                if ( data.IsMatch( "id", id ) )
                {
                    // Returns at the first match. When nothing matches the result is null, not the
                    // object made before the loop.
                    return data;
                }
            }
            return null;
        }

        //-------------------------------------------------------------------------
        private UserCardData GetUserCardDataAtCardMasterId( int id )
        {
            UserCardData data = new UserCardData();
            foreach ( KeyValuePair<string,AbstractData> userCardData in this.dictionary )
            {
                data = (UserCardData)userCardData.Value;
                if ( data.IsMatch( "card_master_id", id ) )
                {
                    return data;
                }
            }
            return null;
        }

        //-------------------------------------------------------------------------
        private UserCardData[] GetUserCardDatasAtId( object id )
        {
            UserCardData[] data = new UserCardData[0];
            int count = 0;
            foreach ( KeyValuePair<string, AbstractData> userCardData in this.dictionary )
            {
                if ( ((UserCardData)userCardData.Value).IsMatch( "id", id ) )
                {
                    // Grows by one slot per match, so the array length always equals the number of
                    // matches.
                    if ( data.Length <= ( count + 1 ) )
                    {
                        Array.Resize<UserCardData>( ref data, count + 1 );
                    }
                    data[count] = (UserCardData)userCardData.Value;
                    count++;
                }
            }
            return data;
        }

        //-------------------------------------------------------------------------
        private UserCardData[] GetUserCardDatasAtUserId( object userId )
        {
            UserCardData[] data = new UserCardData[0];
            int count = 0;
            foreach ( KeyValuePair<string, AbstractData> userCardData in this.dictionary )
            {
                if ( ((UserCardData)userCardData.Value).IsMatch( "user_id", userId ) )
                {
                    if ( data.Length <= ( count + 1 ) )
                    {
                        Array.Resize<UserCardData>( ref data, count + 1 );
                    }
                    data[count] = (UserCardData)userCardData.Value;
                    count++;
                }
            }
            return data;
        }

        //-------------------------------------------------------------------------
        private int IdDescCompare( KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
        {
            // Descending order: for ids 3 and 7, 7 − 3 = 4 places 7 first. The ascending comparer
            // below does the opposite.
            return ((UserCardData)arg2.Value).id - ((UserCardData)arg1.Value).id;
        }

        //-------------------------------------------------------------------------
        private int IdAsceCompare( KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2 )
        {
            return ((UserCardData)arg1.Value).id - ((UserCardData)arg2.Value).id;
        }
    }
}
