using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	//ユニットラボ素材マスターデータ
	//[get]api/users/lab/orb/get
	[System.Serializable]
	public class SingleAbilityMaterialsMasterData : AbstractData
	{
		/// <summary>
		/// Id
		/// </summary>
		[SerializeField]
		public int id;
		/// <summary>
		/// 名前
		/// </summary>
		[SerializeField]
		public string name;
		/// <summary>
		/// 説明
		/// </summary>
		[SerializeField]
		public string description;
		/// <summary>
		/// レア度
		/// </summary>
		[SerializeField]
		public int rarity;
		/// <summary>
		/// 画像格納場所
		/// </summary>
		[SerializeField]
		public string image_path;

		/// <summary>
		/// masterのキー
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
			// Both cases cast obj to string; a boxed int throws InvalidCastException.
			switch(searchObject)
			{
			case "id":
				return ((string)obj == this.PrimaryKey);
			case "rarity":
				// Rarity is compared as text, for example "2" matches rarity 2.
				return ((string)obj == (this.rarity.ToString()));
			default:
				return false;
			}
		}

		//Masterのデータ取得
		/// <summary>
		/// 該当のレア度のMasterの取得
		/// </summary>
		/// <returns>The master.</returns>
		/// <param name="rarity">Rarity.</param>
		public static SingleAbilityMaterialsMasterData GetMaster(int rarity)
		{
			SingleAbilityMaterialsMasterData masterData = null;

			// The rarity value is passed as text to the one-argument Search defined on the base
			// list.
			masterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SingleAbilityMaterialMaster).Search(rarity.ToString()) as SingleAbilityMaterialsMasterData;

			return masterData;
		}
		/// <summary>
		/// 全Master取得
		/// </summary>
		/// <returns>The master all.</returns>
		public static SingleAbilityMaterialsMasterData[] GetMasterAll()
		{
			SingleAbilityMaterialsMasterData[] masterdatas = null;

			// This returns every material row, typed through the pool's generic GetDataAll.
			masterdatas = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SingleAbilityMaterialMaster).GetDataAll<SingleAbilityMaterialsMasterData>();

			return masterdatas;
		}
	}

	/// <summary>
	/// 単一用データ(リスト)
	/// </summary>
	public class SingleDataList : AbstractList
	{
		/// <summary>
		/// The single stored record always lives under this key.
		/// </summary>
		public const string SINGLE_DATA_PRIMARY_KEY = "0";
		public SingleDataList()
			: base()
		{

		}

		public override AbstractData Search(string searchOption, object searchObject)
		{
			AbstractData searchData = null;

			// searchOption and searchObject are ignored. The result is the record under "0", or
			// null when none is stored.
			this.dictionary.TryGetValue(SINGLE_DATA_PRIMARY_KEY, out searchData);

			return searchData;
		}

		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			// This returns null, not an empty array, when nothing is stored; otherwise it returns
			// a one-element array.
			AbstractData data = this.Search(string.Empty, string.Empty);

			if (data == null)
			{
				return null;
			}

			return new AbstractData[] { data };
		}

		/// <summary>
		/// Sorting does nothing, since the list holds at most one record.
		/// </summary>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{
		}
	}
}
