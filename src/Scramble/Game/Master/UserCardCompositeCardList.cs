/*
 * Holds composite-card records and answers lookups and sorting over them, using the keyed
 * dictionary inherited from AbstractList. Search and SearchAll take an option string ("key" or
 * "id") and send it to private helpers that read the dictionary, either by key or by a linear scan
 * that asks each record's IsMatch. Sort copies the entries into a list, orders them by the cast
 * record's id, then clears the dictionary and refills it in that order. Every helper casts the
 * stored values to UserCardCompositeCardData, so the dictionary must hold only that type.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    ///////////////////////////////////////////////////////
    public class UserCardCompositeCardList : AbstractList
    {
        //-------------------------------------------------------------------------
        public UserCardCompositeCardList()
            : base()
        {
        }

        //-------------------------------------------------------------------------
        public override void SetData( AbstractData[] datas )
        {
            base.SetData( datas );
        }

        //-------------------------------------------------------------------------
        public override void Remove( string[] primaryKeys )
        {
            base.Remove( primaryKeys );
        }

        //-------------------------------------------------------------------------
        public override AbstractData Search( string searchOption, object searchObject )
        {
            // The object built here is replaced in every branch. Unknown options return null, and
            // so does an "id" search that finds nothing.
            UserCardCompositeCardData data = new UserCardCompositeCardData();
            switch( searchOption )
            {
                case "key":
                    // searchObject must be a boxed int, because the cast throws for any other
                    // type. The int is turned back into the string primary key before the
                    // dictionary is read.
                    data = GetCompositeCardDataAtKey( (int)searchObject );
                    break;
                case "id":
                    // Returns the first record whose IsMatch("id", ...) is true, in dictionary
                    // enumeration order.
                    data = GetCompositeCardDataAtId((int)searchObject);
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
            UserCardCompositeCardData[] data;
            switch ( searchOption )
            {
                case "id":
                    // "id" is the only option. The object is passed on uncast, so the int cast
                    // happens inside the record's IsMatch.
                    data = GetCompositeCardDatasAtId( searchObject );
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
            // Sorting works on a copy of the dictionary's entries built here, then writes the order back.
            List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);

            // An unknown sortOption leaves the copied list in its original order, so the
            // dictionary below is cleared and refilled with the same entries.
            switch( sortOption )
            {
                case "id":
                    if ( sortType == ServerDataPool.eSortType.DescendingOrder )
                    {
                        list.Sort( IdDescCompare );
                    }
                    else
                    {
                        list.Sort( IdAsceCompare );
                    }
                    break;
                default:
                    break;
            }
            // Clearing and re-adding after sorting is what carries the new order back, so callers
            // see it when they enumerate the dictionary.
            this.dictionary.Clear();
            foreach (KeyValuePair<string, AbstractData> pair in list)
            {
                this.dictionary.Add(pair.Key, pair.Value);
            }
        }

        //-------------------------------------------------------------------------
        private UserCardCompositeCardData GetCompositeCardDataAtKey( int key )
        {
            // Indexes with the key's string form, so key 42 reads entry "42". A missing key takes
            // the indexer's own missing-key behaviour instead of returning null.
            return (UserCardCompositeCardData)this.dictionary[ key.ToString() ];
        }

        //-------------------------------------------------------------------------
        private UserCardCompositeCardData GetCompositeCardDataAtId( int id )
        {
            UserCardCompositeCardData data = null;
            // Stops at the first match, so a duplicate id later in the dictionary is never
            // returned.
            foreach ( KeyValuePair<string, AbstractData> compositeCardData in this.dictionary )
            {
                UserCardCompositeCardData card = (UserCardCompositeCardData)compositeCardData.Value;
                if( card.IsMatch("id", id) )
                {
                    data = card;
                    break;
                }
            }
            return data;
        }

        //-------------------------------------------------------------------------
        private UserCardCompositeCardData[] GetCompositeCardDatasAtId(object id)
        {
            // Starts as an empty array, so when nothing matches the caller gets length 0, not
            // null.
            UserCardCompositeCardData[] data = new UserCardCompositeCardData[0];
            int count = 0;
            foreach ( KeyValuePair<string, AbstractData> compositeCardData in this.dictionary )
            {
                if ( ((UserCardCompositeCardData)compositeCardData.Value).IsMatch("id", id) )
                {
                    // Grows the array by one slot per match. For two matches the length goes 0→1
                    // and then 1→2, so the returned array is exactly as long as the number of
                    // matches.
                    if ( data.Length <= (count + 1) )
                    {
                        Array.Resize<UserCardCompositeCardData>(ref data, count + 1);
                    }
                    data[count] = (UserCardCompositeCardData)compositeCardData.Value;
                    count++;
                }
            }
            return data;
        }

        //-------------------------------------------------------------------------
        private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Takes arg2 minus arg1 for descending order. For ids 3 and 7 this gives 4, which is
            // positive, so 7 sorts first.
            return ((UserCardCompositeCardData)arg2.Value).id - ((UserCardCompositeCardData)arg1.Value).id;
        }

        //-------------------------------------------------------------------------
        private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
        {
            // Takes arg1 minus arg2 for ascending order, so lower ids come first.
            return ((UserCardCompositeCardData)arg1.Value).id - ((UserCardCompositeCardData)arg2.Value).id;
        }
    }
}
