/*
 * Provides lookups and ordering over the inherited dictionary of BattleMasterData. SetData and
 * Remove only pass through to the base class. Search reaches a record by direct key ("key") or by
 * an IsMatch scan for "id" and "battle_rule_id", and SearchAll collects every match for those two
 * options. Sort rebuilds the dictionary in id order.
 */
using System;
using Scramble.Lib.Api;
using System.Collections.Generic;

namespace Scramble.Game.Master {
    public class BattleList : AbstractList {
		public override void SetData(AbstractData[] datas)
		{
			base.SetData (datas);
		}
		
		public override void Remove(string[] primaryKeys)
		{
			base.Remove (primaryKeys);
		}
		
		/// <summary>
		/// With "key" the search object must be an int. "id" and "battle_rule_id" pass the option
		/// and object straight to IsMatch. Any other option returns null.
		/// </summary>
		public override AbstractData Search(string searchOption,object searchObject){
			BattleMasterData data = new BattleMasterData();
			
			switch (searchOption)
			{
			case "key":
				data = this.GetBattleDataAtKey((int)searchObject);
				break;
			case "id":
			case "battle_rule_id":
				data = this.GetBattleData(searchOption,searchObject);
				break;
			default:
				data = null;
				break;
			}
			
			return data;
		}
		
		/// <summary>
		/// Options other than "id" and "battle_rule_id" return null, not an empty array.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption,object searchObject){
			BattleMasterData[] datas;
			
			switch (searchOption)
			{
			case "id":
			case "battle_rule_id":
				datas = this.GetBattleDatas(searchOption,searchObject);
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
			// Only "id" reorders the copy. Other options refill the dictionary in its existing
			// order.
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
			foreach(KeyValuePair<string, AbstractData> pair in arrayList){
				// Refills the dictionary in sorted order; this relies on Clear having run just
				// above.
				dictionary.Add(pair.Key, pair.Value);
			}
		}
		
		private BattleMasterData GetBattleDataAtKey(int key){
			// Turns the int into decimal text and indexes the dictionary directly, with no scan.
			return (BattleMasterData)dictionary[key.ToString()];
		}

		/// <summary>
		/// On no match, or when the list is empty, this returns null.
		/// </summary>
		private BattleMasterData GetBattleData(string searchOption,object searchObject){
			BattleMasterData data = new BattleMasterData();
			
			foreach(KeyValuePair<string, AbstractData> pair in dictionary){
				data = (BattleMasterData)pair.Value;
				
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
		private BattleMasterData[] GetBattleDatas(string searchOption,object searchObject){
			// The array is resized on every match, so three matches give a length of 3 and no
			// matches leave it empty.
			BattleMasterData[] result = new BattleMasterData[0];
			int dataCount = 0;
			foreach(KeyValuePair<string, AbstractData> pair in dictionary){
				if(((BattleMasterData)pair.Value).IsMatch(searchOption, searchObject)){
					//容量が不足している場合には拡張する
					if(result.Length <= dataCount + 1){
						Array.Resize(ref result,dataCount + 1);
					}
					
					result[dataCount] = (BattleMasterData)pair.Value;
					dataCount++;
				}
			}
			return result;
		}
		
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1,
		                          KeyValuePair<string, AbstractData> arg2){
			// For ids 2 and 9, this gives 9 - 2 = 7, so 9 comes first.
			return ((BattleMasterData)arg2.Value).id - ((BattleMasterData)arg1.Value).id;
		}
		
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1,
		                          KeyValuePair<string, AbstractData> arg2){
			return ((BattleMasterData)arg1.Value).id - ((BattleMasterData)arg2.Value).id;
		}
    }
}
