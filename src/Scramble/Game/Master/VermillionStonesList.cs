/*
 * Keeps VermillionStonesMasterData records in the inherited dictionary and looks them up by one or
 * two IsMatch conditions. The single-condition Search and the two-condition Search and SearchAll
 * each scan dictionary in enumeration order; the pair versions keep only records that both
 * conditions accept. The one-condition SearchAll override always returns null, so multi-record
 * lookups go through the four-argument overload. Sort always rebuilds dictionary, ordered by id
 * when asked, which sets the order in which scans meet records.
 */
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
    /// <summary>
    /// データリスト
    /// </summary>
    public class VermillionStonesList : AbstractList
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VermillionStonesList()
        {
        }

        /// <summary>
        /// データをセットする
        /// </summary>
        /// <param name='datas'>
        /// データ
        /// </param>
        public override void SetData( AbstractData[] datas )
        {
            base.SetData( datas );
        }

        /// <summary>
        /// 検索する
        /// </summary>
        /// <param name='searchOption'>
        /// 検索オプション
        /// </param>
        /// <param name='searchObject'>
        /// 検索対象
        /// </param>
        public override AbstractData Search( string searchOption, object searchObject )
        {
            VermillionStonesMasterData data = new VermillionStonesMasterData();
            // No option check happens here. An option that IsMatch does not know returns false for
            // every record, so the result is null.
            data = GetData( searchOption, searchObject );
            return data;
        }

        private VermillionStonesMasterData GetData( string searchOption, object searchObject )
        {
            VermillionStonesMasterData data = new VermillionStonesMasterData();
            bool matchFlag = false;
            foreach (var d in dictionary) {
                // data ends as the last record examined, so matchFlag is what turns a scan without
                // a hit into null.
                data = (VermillionStonesMasterData)d.Value;
                if (data.IsMatch( searchOption, searchObject )) {
                    matchFlag = true;
                    break;
                }
            }
            if( !matchFlag ) {
                data = null;
            }
            return data;
        }

		public AbstractData Search(string searchOption, object searchObject, string searchOption2, object searchObject2)
		{
			VermillionStonesMasterData data = new VermillionStonesMasterData();
			data = GetData( searchOption, searchObject, searchOption2, searchObject2 );
			return data;
		}
		
		private VermillionStonesMasterData GetData( string searchOption1, object searchObject1, string searchOption2, object searchObject2 )
		{
			VermillionStonesMasterData data = new VermillionStonesMasterData();
			bool matchFlag = false;
			foreach (var d in dictionary) {
				data = (VermillionStonesMasterData)d.Value;
				// Both conditions must hold for the same record; ("shop_type", 1, "shop_id", 0)
				// returns the first record with shop_type 1 and shop_id 0. id, shop_type and
				// shop_id take boxed ints, and product_id takes a string.
				if (data.IsMatch( searchOption1, searchObject1 ) && data.IsMatch( searchOption2, searchObject2 )) {
					matchFlag = true;
					break;
				}
			}
			if( !matchFlag ) {
				data = null;
			}
			return data;
		}

        /// <summary>
        /// 検索する
        /// </summary>
        /// <param name='searchOption1'>
        /// 検索オプション
        /// </param>
        /// <param name='searchObject1'>
        /// 検索対象
        /// </param>
        public override AbstractData[] SearchAll( string searchOption1, object searchObject1 )
        {
            VermillionStonesMasterData[] datas = null;
            return datas;
        }

		public AbstractData[] SearchAll( string searchOption1, object searchObject1, string searchOption2, object searchObject2 )
		{
			VermillionStonesMasterData[] datas = null;
			datas = GetDatas( searchOption1, searchObject1, searchOption2, searchObject2 );
			return datas;
		}

        private VermillionStonesMasterData[] GetDatas( string searchOption1, object searchObject1, string searchOption2, object searchObject2 )
        {
            // Starts at one slot and grows to no + 1 per match, so on success the length equals
            // the match count. returnFlag turns the no-match case into null instead of a slot
            // holding null.
            VermillionStonesMasterData[] datas = new VermillionStonesMasterData[1];
            int no = 0;
            bool returnFlag = false;

            foreach (var d in dictionary) {
                if (((VermillionStonesMasterData)d.Value).IsMatch( searchOption1, searchObject1 )
                    && ((VermillionStonesMasterData)d.Value).IsMatch( searchOption2, searchObject2 )) {
                    returnFlag = true;
                    if (datas.Length <= (no + 1)) {
                        Array.Resize( ref datas, (no + 1) );
                    }
                    datas[no] = (VermillionStonesMasterData)d.Value;
                    no++;
                }
            }
            if (!returnFlag) {
                return null;
            }

            return datas;
        }

        /// <summary>
        /// ソートする
        /// </summary>
        /// <param name='sortType'>
        /// ソートタイプ
        /// </param>
        /// <param name='sortOption'>
        /// ソートオプション
        /// </param>
        public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
        {
            // ソート用リスト作成
            List<KeyValuePair< string, AbstractData > > sortList = new List<KeyValuePair<string, AbstractData>>( dictionary );

            // Only "id" reorders the copy; other options keep its original order.
            switch (sortOption) {
            case "id":
                if (sortType == ServerDataPool.eSortType.DescendingOrder) {
                    sortList.Sort( IdDescCompare );
                } else {
                    sortList.Sort( IdAsceCompare );
                }
                break;
            default:
                break;
            }
            // The refill runs for every option: it clears dictionary and re-adds the pairs in list
            // order.
            dictionary.Clear();
            foreach (var pair in sortList) {
                dictionary.Add( pair.Key, pair.Value );
            }
        }

        // IDの降順の比較
        private int IdDescCompare( KeyValuePair< string, AbstractData > arg1, KeyValuePair< string, AbstractData > arg2 )
        {
            // With arg1 id 8 and arg2 id 2, 2 - 8 = -6 puts 8 first, giving descending order.
            return ((VermillionStonesMasterData)arg2.Value).id - ((VermillionStonesMasterData)arg1.Value).id;
        }

        // IDの昇順の比較
        private int IdAsceCompare( KeyValuePair< string, AbstractData > arg1, KeyValuePair< string, AbstractData > arg2 )
        {
            // With ids 2 and 8, 2 - 8 = -6 puts 2 first, giving ascending order.
            return ((VermillionStonesMasterData)arg1.Value).id - ((VermillionStonesMasterData)arg2.Value).id;
        }
    }

}
