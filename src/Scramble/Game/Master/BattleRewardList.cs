/*
 * Keeps BattleRewardData records in the inherited dictionary keyed by primary key and answers
 * lookups against it. Search does either a direct key lookup or a linear scan that returns the
 * first record whose IsMatch accepts the option. SearchAll gathers every match into an array sized
 * to the match count, and Sort reorders the stored pairs by id. Unknown search options give null,
 * and unknown sort options leave the data as it was.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// テーブル名に忠実なクラス名。
	/// アプリ内でそのテーブルが持つパラメータを操作するサービスを提供するクラス。
	/// 基本的にサーバー返却値からクラスパラメータを生成し、キャッシュする。
	/// サーバーから返却された値の検索、ソート等のアプリ独自の処理を行う。
	/// </summary>
	public class BattleRewardList : AbstractList
	{	
		#region constructor_destructor_API

		// コンストラクタ
		public BattleRewardList()
		{
		}

		#endregion

		#region parent_method_API

		/// <summary>
		/// データセットAPI
		/// </summary>
		/// <param name="datas"></param>
		public override void SetData( AbstractData[] datas )
		{
			// 基底メソッドを実行、データリセット
			base.SetData( datas );
		}

		/// <summary>
		/// データ削除
		/// </summary>
		/// <param name="primaryKeys">removeID配列</param>
		public override void Remove(string[] primaryKeys)
		{
			// 基底メソッドを実行
			base.Remove(primaryKeys);
		}

		/// <summary>
		/// 設定されている値を比較して探索する処理
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>報酬データの参照</returns>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// 戻り値を作成
			var ret = new BattleRewardData();

			// For "key", searchObject must box an int, which becomes the dictionary key string;
			// for "id" the same object goes to each record's IsMatch, which also unboxes an int.
			switch (searchOption)
			{
				case "key":		// キーによるID
					ret = GetBattleRewardDataAtKey((int)searchObject);
					break;

				case "id":	// VALUEによるキー
					ret = GetBattleRewardData(searchOption, searchObject);
					break;

				// The placeholder instance created above is dropped; an unsupported option returns
				// null.
				default:
					ret = null;
					break;
			}

			// 探索結果を返す
			return ret;
		}

		/// <summary>
		/// 設定されている値を比較して探索する処理（複数返却）
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>報酬データの配列</returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			// 戻り値を作成
			BattleRewardData[] ret;

			switch (searchOption)
			{
				// Only "id" is supported; a query with no matches yields an empty array, while an
				// unknown option yields null.
				case "id":		// 指定オプションによる複数取得
					ret = GetBattleRewardDatas(searchOption, searchObject);
					break;


				default:
					ret = null;
					break;
			}

			// 探索結果を返す
			return ret;
		}

		/// <summary>
		/// Sortメソッド
		/// </summary>
		/// <param name="sortType">ソート種別</param>
		/// <param name="sortOption">ソート情報</param>
		public override void Sort( ServerDataPool.eSortType sortType, string sortOption )
		{
			// The pairs are copied into a list because the list can be sorted; the dictionary is
			// then cleared and refilled from the sorted copy.
			List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);

			switch (sortOption)
			{
				case "id":
					if (sortType == ServerDataPool.eSortType.DescendingOrder)
					{
						sortList.Sort(IdDescCompare);
					}
					else
					{
						sortList.Sort(IdAsceCompare);
					}
					dictionary.Clear();
					foreach (var pair in sortList)
					{
						dictionary.Add(pair.Key, pair.Value);
					}
					break;

				// Any other option skips the clear and refill, so the dictionary is left
				// untouched.
				default:
					break;
			}
		}

		#endregion

		#region local_method_API

		/// <summary>
		/// キーによって探索
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>報酬データの参照</returns>
		private BattleRewardData GetBattleRewardDataAtKey(int key)
		{
			return (BattleRewardData)dictionary[key.ToString()];
		}

		/// <summary>
		/// 報酬データの取得
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>報酬データの参照</returns>
		private BattleRewardData GetBattleRewardData(string searchOption, object searchObject)
		{
			var data = new BattleRewardData();

			// 完全一致検索
			foreach (var pair in dictionary)
			{
				// Returns on the first match, so with duplicate ids the record met first while
				// enumerating the dictionary wins.
				data = (BattleRewardData)pair.Value;

				if (data.IsMatch(searchOption, searchObject))
				{
					return data;
				}
			}

			return null;
		}

		/// <summary>
		/// 報酬データの取得
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>報酬データの配列</returns>
		private BattleRewardData[] GetBattleRewardDatas(string searchOption, object searchObject)
		{

			//----------------------------------
			// 報酬データを返す為の作成
			//----------------------------------
			BattleRewardData[] retDatas = new BattleRewardData[ 0 ];


			// ループのカウント
			int retDatasCnt = 0;
			foreach (var val in dictionary.Values)
			{
				if ((val as BattleRewardData).IsMatch(searchOption, searchObject))
				{
					// データが足りなくなったら拡張
					if (retDatas.Length <= retDatasCnt + 1)
					{
						// The check is true for every match, so the array grows by exactly one
						// slot each time and its length equals the match count; three matches take
						// it from 0 to 1 to 2 to 3.
						Array.Resize(ref retDatas, retDatasCnt + 1);
					}
					retDatas[retDatasCnt] = (BattleRewardData)val;
					retDatasCnt++;
				}
			}
			return retDatas;
		}

		#endregion

		#region sort_comparison_method_API

		// ID比較(降順)
		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Subtraction gives the comparer sign: with arg1 id 7 and arg2 id 3 this returns 3 - 7
			// = -4, so 7 sorts before 3.
			return ((BattleRewardData)arg2.Value).id - ((BattleRewardData)arg1.Value).id;	// 多い順
		}

		// ID比較(昇順)
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Mirror of the descending comparer: arg1 id 3 and arg2 id 7 give -4, so 3 sorts
			// first.
			return ((BattleRewardData)arg1.Value).id - ((BattleRewardData)arg2.Value).id;	// 少ない順
		}
		#endregion

	}
}
