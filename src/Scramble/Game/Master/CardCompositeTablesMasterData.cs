/*
 * Describes one row of the card composite table: the medals, ether, gold and experience tied to a
 * level, rarity and limit break. The list class answers searches with LINQ over the dictionary
 * values, and its helpers find the row for a card's current or next level.
 */
using System.Linq;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class CardCompositeTablesMasterData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public int level;

		[SerializeField]
		public int rarity;

		[SerializeField]
		public int need_medal;

		[SerializeField]
		public int need_ether;

		[SerializeField]
		public int pay_gold;

		[SerializeField]
		public int gain_exp;

		[SerializeField]
		public int limit_break;

		public override string PrimaryKey {
			get { return this.id.ToString(); }
		}
		
		public override bool IsMatch(string searchObject, object obj)
		{
			// "id" takes a string compared with PrimaryKey; the other options take a boxed int.
			switch(searchObject) {
			case "id":
				return ((string)obj == this.PrimaryKey);
			case "level":
				return ((int)obj == this.level);
			case "rarity" :
				return ((int)obj == this.rarity);
			case "limit_break":
				return ((int)obj == this.limit_break);
			default:
				return false;
			}
		}

		public static CardCompositeTablesMasterData GetData(int level, int rarity)
		{
			var list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData).GetDataAll<CardCompositeTablesMasterData>();
			// Returns the first row that matches both level and rarity, or null when none does.
			return list.FirstOrDefault(item => item.IsMatch("level", level) && item.IsMatch("rarity", rarity) );
		}

		public static int GetUpperLevel(int limit_break,int rarity)
		{
			var list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CardCompositeTablesMasterData).GetDataAll<CardCompositeTablesMasterData>();
			// Takes the last row, in GetDataAll order, with this rarity and limit_break; with no
			// such row, data is null and reading level throws NullReferenceException.
			var data = list.LastOrDefault(item => item.IsMatch("rarity",rarity) && item.IsMatch("limit_break",limit_break));
			return data.level;
		}
	}

	public class CardCompositeTablesMasterDataList : AbstractList
	{
		public CardCompositeTablesMasterDataList() : base()
		{}
		
		public override AbstractData Search(string primaryKey)
		{
			return base.Search (primaryKey);
		}
		
		public override AbstractData Search(string searchOption, object searchObject)
		{
			return this.dictionary.Values.FirstOrDefault(item => item.IsMatch(searchOption, searchObject));
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			return this.dictionary.Values.Where(item => item.IsMatch(searchOption, searchObject)).ToArray();
		}
		
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{}

		public CardCompositeTablesMasterData GetNextLevelTable(UserCardData userCardData)
		{
			// Looks one level above displayLevel at the card's rarity; returns null when no row
			// has that level.
			return this.dictionary.Values.FirstOrDefault(  item => item.IsMatch("level", userCardData.displayLevel + 1)
															&& item.IsMatch("rarity", userCardData.rarity) ) as CardCompositeTablesMasterData;
		}

		public CardCompositeTablesMasterData GetLevelTable(UserCardData userCardData)
		{
			return this.dictionary.Values.FirstOrDefault(  item => item.IsMatch("level", userCardData.displayLevel)
			                                               && item.IsMatch("rarity", userCardData.rarity) ) as CardCompositeTablesMasterData;
		}

		/// <summary>
		/// count starts at 1 and is raised before each check, so the result is the number of
		/// consecutive rows with need_medal not 0, plus 2. For displayLevel 5 with levels 6 and 7
		/// costing medals and level 8 costing none, levels 6, 7 and 8 are checked and 4 is
		/// returned; if level 6 is missing, 2 is returned.
		/// </summary>
		public int GetPowerUpCount(UserCardData userCardData)
		{
			int count = 1;
			while( true ){
				int targetLevel = userCardData.displayLevel + count;
				count++;
				var data = this.dictionary.Values.FirstOrDefault(  item => item.IsMatch("level", targetLevel)
				                                                      && item.IsMatch("rarity", userCardData.rarity) ) as CardCompositeTablesMasterData;
				if (data == null || data.need_medal == 0)
				{
					break;
				}
			}
			return count;
		}
	}
}
