/*
 * Provides lookups and ordering over the inherited dictionary of BattleFieldData. SetData and
 * Remove only pass through to the base class. Search reaches a record either by direct key lookup
 * ("key") or by a scan through IsMatch ("id"), and SearchAll collects every "id" match. Sort
 * rebuilds the dictionary so that later enumeration follows id order.
 */
using System;
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master {
    public class BattleFieldList : AbstractList {
		/// <summary>
		/// Adds nothing to the base behaviour.
		/// </summary>
		public override void SetData(AbstractData[] datas)
		{
			base.SetData (datas);
		}
		
		public override void Remove(string[] primaryKeys)
		{
			base.Remove (primaryKeys);
		}
		
		/// <summary>
		/// With "key" the search object must be an int, which is turned into a dictionary key. With
		/// "id" it goes to IsMatch, which also needs a boxed int. Any other option returns null.
		/// </summary>
		public override AbstractData Search(string searchOption,object searchObject){
			BattleFieldData data = new BattleFieldData();
			
			switch (searchOption)
			{
			case "key":
				data = this.GetBattleFieldDataAtKey((int)searchObject);
				break;
			case "id":
				data = this.GetBattleFieldData(searchOption,searchObject);
				break;
			default:
				data = null;
				break;
			}
			
			return data;
		}
		
		/// <summary>
		/// Any option other than "id" returns null here rather than an empty array.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption,object searchObject){
			BattleFieldData[] datas;
			
			switch (searchOption)
			{
			case "id":
				datas = this.GetBattleFieldDatas(searchOption,searchObject);
				break;
			default:
				datas = null;
				break;
			}
			
			return datas;
		}
		
		/// <summary>
		/// Sorts a copy and rebuilds the dictionary in the sorted order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType,string sortOption){
			// Only "id" reorders the copy. Any other option still clears and refills the
			// dictionary in its existing order.
			List<KeyValuePair<string,AbstractData>> arrayList =
				new List<KeyValuePair<string, AbstractData>>(dictionary);
			// 状態に応じたソート処理
			switch(sortOption)
			{
			case "id":
				if(sortType == ServerDataPool.eSortType.DescendingOrder)
				{
					arrayList.Sort(IdDescCompare);
				}
				else
				{
					arrayList.Sort(IdAsceCompare);
				}
				break;
			default:
				break;
			}
			// ソートされたリストで更新する
			dictionary.Clear();
			// The dictionary is refilled from the sorted copy in list order, after it was emptied
			// on the line above.
			foreach(KeyValuePair<string, AbstractData> pair in arrayList){
				dictionary.Add(pair.Key, pair.Value);
			}
		}
		
		private BattleFieldData GetBattleFieldDataAtKey(int key){
			// Turns the key into decimal text and indexes directly with no scan, for example 7
			// becomes "7".
			return (BattleFieldData)dictionary[key.ToString()];
		}
		
		/// <summary>
		/// When nothing matches, or the dictionary is empty, null is returned.
		/// </summary>
		private BattleFieldData GetBattleFieldData(string searchOption,object searchObject){
			BattleFieldData data = new BattleFieldData();
			
			foreach(KeyValuePair<string, AbstractData> pair in dictionary){
				data = (BattleFieldData)pair.Value;
				
				//該当するデータがみつかったら抜ける
				if(data.IsMatch(searchOption, searchObject)){
					return data;
				}
			}
			return null;
		}
		
		/// <summary>
		/// With one match the array has one item; with none it is empty.
		/// </summary>
		private BattleFieldData[] GetBattleFieldDatas(string searchOption,object searchObject){
			// The array grows on every match, so its length always equals the match count. On the
			// first match, length 0 is at most 1, so it resizes to 1; on the second, length 1 is
			// at most 2, so it resizes to 2.
			BattleFieldData[] result = new BattleFieldData[0];
			int dataCount = 0;
			foreach(KeyValuePair<string, AbstractData> pair in dictionary){
				if(((BattleFieldData)pair.Value).IsMatch(searchOption, searchObject)){
					//容量が不足している場合には拡張する
					if(result.Length <= dataCount + 1){
						Array.Resize(ref result,dataCount + 1);
					}
					
					result[dataCount] = (BattleFieldData)pair.Value;
					dataCount++;
				}
			}
			return result;
		}
		
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1,
		                          KeyValuePair<string, AbstractData> arg2){
			// For ids 3 and 8, this gives 8 - 3 = 5, so 8 sorts before 3.
			return ((BattleFieldData)arg2.Value).id - ((BattleFieldData)arg1.Value).id;
		}
		
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1,
		                          KeyValuePair<string, AbstractData> arg2){
			return ((BattleFieldData)arg1.Value).id - ((BattleFieldData)arg2.Value).id;
		}
		
		
	}
}
