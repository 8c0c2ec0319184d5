using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// List of level rows. Searches go by id, or by rarity to get every row of one rarity.
	/// </summary>
	public class SingleAbilityLevelTablesList : AbstractList
	{
		public SingleAbilityLevelTablesList() : base()
		{

		}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData(datas);
		}

		/// <summary>
		/// The "id" search unboxes searchObject as int. Any other option returns null.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// 検索結果を記録するために用意
			SingleAbilityLevelTablesMasterData searchData = new SingleAbilityLevelTablesMasterData();

			switch (searchOption)
			{
			case "id":
				// searchObject must be a boxed int here; a string throws InvalidCastException.
				searchData = this.GetDataAtId((int)searchObject);
				break;
			default:
				searchData = null;
				break;
			}

			return searchData;
		}

		/// <summary>
		/// Only "rarity" is handled. searchObject is passed as is, and the row compares it as a
		/// string.
		/// </summary>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			// 検索結果を記録するために用意
			SingleAbilityLevelTablesMasterData[] searchData;

			switch (searchOption)
			{
			case "rarity":
				searchData = this.GetRarityDataTableAtTableId(searchObject);
				break;
			default:
				searchData = null;
				break;
			}

			return searchData;
		}

		/// <summary>
		/// Sorting does nothing, so the order is the dictionary's iteration order.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
		}

		private SingleAbilityLevelTablesMasterData GetDataAtId(int id)
		{
			SingleAbilityLevelTablesMasterData temp = new SingleAbilityLevelTablesMasterData();

			// This is a linear scan over every row.
			foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
			{
				temp = (SingleAbilityLevelTablesMasterData)pair.Value;

				// The id is turned into a string because the row's IsMatch compares "id" against
				// its key text.
				if (temp.IsMatch("id", id.ToString()))
				{
					return temp;
				}
			}

			// With no match this returns null.
			return null;
		}

		private SingleAbilityLevelTablesMasterData[] GetRarityDataTableAtTableId(object tableId)
		{
			// The array starts with length 0, so with no match the result is an empty array.
			SingleAbilityLevelTablesMasterData[] temp = new SingleAbilityLevelTablesMasterData[0];
			int index = 0;

			foreach (KeyValuePair<string, AbstractData> pair in this.dictionary)
			{
				if (((SingleAbilityLevelTablesMasterData)pair.Value).IsMatch("rarity", tableId))
				{
					// The array grows one slot per match. For example, the 1st match resizes to 1
					// and the 2nd to 2, so the length equals the number of matches.
					if (temp.Length <= index + 1)
					{
						Array.Resize(ref temp, index + 1);
					}

					temp[index] = (SingleAbilityLevelTablesMasterData)pair.Value;
					index++;
				}
			}

			return temp;
		}
	}

	//ユニット強化マスターデータ
	//api/users/lab/strengthen/get_exp
	/// <summary>
	/// ユニットラボ強化マスターデータ
	/// </summary>
	[System.Serializable]
	public class SingleAbilityLevelTablesMasterData : AbstractData
	{
		/// <summary>
		/// Id
		/// </summary>
		[SerializeField]
		public int id;
		/// <summary>
		/// レア度
		/// </summary>
		[SerializeField]
		public int rarity;
		/// <summary>
		/// レベル
		/// </summary>
		[SerializeField]
		public int level;
		/// <summary>
		/// Required number of orbs up to the next level
		/// </summary>
		[SerializeField]
		public int need_orb;
		/// <summary>
		/// 支払いゴールド
		/// </summary>
		[SerializeField]
		public int pay_gold;
		/// <summary>
		/// masterのキーを返す
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			get { return id.ToString(); }
		}
		/// <summary>
		/// 取得した値と合致するかを判定
		/// </summary>
		/// <returns><c>true</c> if this instance is match the specified searchObject obj; otherwise, <c>false</c>.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			// Both cases cast obj to string, so callers must pass text; a boxed int throws
			// InvalidCastException.
			switch(searchObject)
			{
			//キー文字列か判定
			case "id":
				// This compares with the key text, for example "12" against id 12.
				return ((string)obj == this.PrimaryKey);
			//レアリティ識別用
			case "rarity":
				// Rarity is compared as text, for example "3" matches rarity 3.
				return ((string)obj == this.rarity.ToString());
			default:
				return false;
			}
		}

		/// <summary>
		/// IdからMasterDataの取得
		/// </summary>
		/// <returns>The master.</returns>
		/// <param name="id">Identifier.</param>
		public static SingleAbilityLevelTablesMasterData GetMaster(int id)
		{
			SingleAbilityLevelTablesMasterData sae = null;

			//serverpoolのsingleabilitylevelテーブルから取得
			sae = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SingleAbilityLevelTableMaster).Search(id.ToString()) as SingleAbilityLevelTablesMasterData;

			return sae;
		}
		/// <summary>
		/// レア度でリストの取得
		/// </summary>
		/// <returns>The list atrarity.</returns>
		/// <param name="rarity">Rarity.</param>
		public static SingleAbilityLevelTablesMasterData[] GetListAtRarity(int rarity)
		{
			SingleAbilityLevelTablesList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SingleAbilityLevelTableMaster) as SingleAbilityLevelTablesList;

			// Rarity is sent as a string because IsMatch compares rarity as text.
			SingleAbilityLevelTablesMasterData[] sales = list.SearchAll("rarity", rarity.ToString()) as SingleAbilityLevelTablesMasterData[];

			return sales;
		}
		/// <summary>
		/// レア度とレベルでデータの取得
		/// </summary>
		/// <returns>The data atrarity and level.</returns>
		/// <param name="rarity">Rarity.</param>
		/// <param name="level">Level.</param>
		public static SingleAbilityLevelTablesMasterData GetDataAtRarityAndLevel(CardMasterData.eRarity rarity, int level)
		{
			// This casts the enum to its int value and uses the int overload.
			return GetDataAtRarityAndLevel((int)rarity, level);
		}
		/// <summary>
		/// レアリティとレベルでデータの取得
		/// </summary>
		/// <returns>The data atrarity and level.</returns>
		/// <param name="rarity">Rarity.</param>
		/// <param name="level">Level.</param>
		public static SingleAbilityLevelTablesMasterData GetDataAtRarityAndLevel(int rarity, int level)
		{
			//取得
			SingleAbilityLevelTablesMasterData[] sales = GetListAtRarity(rarity);

			//レア度リストから渡されたlevelに合致する最初の１つ
			SingleAbilityLevelTablesMasterData sale = sales.FirstOrDefault(x => x.level == level);

			// This is null when no row of that rarity has the level.
			return sale;
		}
		/// <summary>
		/// 全件取得
		/// </summary>
		/// <returns>The master all.</returns>
		public static SingleAbilityLevelTablesMasterData[] GetMasterAll()
		{
			SingleAbilityLevelTablesMasterData[] temp = null;

			// This returns every row, typed through the pool's generic GetDataAll.
			temp = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SingleAbilityLevelTableMaster).GetDataAll<SingleAbilityLevelTablesMasterData>();

			return temp;
		}
	}
}
