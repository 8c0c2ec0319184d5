/*
 * Stores BattleRuleData records in the inherited dictionary under their primary key strings and
 * serves lookups over them. Search either indexes the dictionary directly by key or scans it for
 * the first record whose IsMatch accepts the option. SearchAll collects every accepted record, and
 * Sort rebuilds the dictionary in id order. Options other than those handled return null from the
 * searches, and Sort ignores them.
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
	public class BattleRuleList : AbstractList
	{	
		#region constructor_destructor_API

		// コンストラクタ
		public BattleRuleList()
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
		/// <returns>ルールデータの参照</returns>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// 戻り値を作成
			var ret = new BattleRuleData();

			// "key" unboxes searchObject as an int and turns it into the key string; "id" passes
			// it unchanged to each record's IsMatch, which also expects a boxed int.
			switch (searchOption)
			{
				case "key":		// キーによるID
					ret = GetBattleRuleDataAtKey((int)searchObject);
					break;

				case "id":	// VALUEによるキー
					ret = GetBattleRuleData(searchOption, searchObject);
					break;

				// The freshly created rule object above is thrown away, and the caller gets null.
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
		/// <returns>ルールデータの配列</returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			// 戻り値を作成
			BattleRuleData[] ret;

			switch (searchOption)
			{
				// With no matching record this gives an empty array rather than null; only an
				// unknown option gives null.
				case "id":		// 指定オプションによる複数取得
					ret = GetBattleRuleDatas(searchOption, searchObject);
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
			// Sorting works on a list copy of the key/value pairs, since the dictionary has no
			// sort of its own.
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
					// Clearing and re-adding from the sorted copy keeps every original key paired
					// with its own record; only the insertion order changes.
					dictionary.Clear();
					foreach (var pair in sortList)
					{
						dictionary.Add(pair.Key, pair.Value);
					}
					break;

				// Unrecognised sort options leave the dictionary exactly as it was.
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
		/// <returns>ルールデータの参照</returns>
		private BattleRuleData GetBattleRuleDataAtKey(int key)
		{
			return (BattleRuleData)dictionary[key.ToString()];
		}

		/// <summary>
		/// ルールデータの取得
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>ルールデータの参照</returns>
		private BattleRuleData GetBattleRuleData(string searchOption, object searchObject)
		{
			var data = new BattleRuleData();

			// 完全一致検索
			foreach (var pair in dictionary)
			{
				// The loop stops at the first accepted record, so when ids repeat only the
				// earliest one in enumeration order is returned.
				data = (BattleRuleData)pair.Value;

				if (data.IsMatch(searchOption, searchObject))
				{
					return data;
				}
			}

			return null;
		}

		/// <summary>
		/// ルールデータの取得
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>ルールデータの配列</returns>
		private BattleRuleData[] GetBattleRuleDatas(string searchOption, object searchObject)
		{

			//----------------------------------
			// ルールデータを返す為の作成
			//----------------------------------
			BattleRuleData[] retDatas = new BattleRuleData[ 0 ];


			// ループのカウント
			int retDatasCnt = 0;
			foreach (var val in dictionary.Values)
			{
				if ((val as BattleRuleData).IsMatch(searchOption, searchObject))
				{
					// データが足りなくなったら拡張
					if (retDatas.Length <= retDatasCnt + 1)
					{
						// Because the condition holds on every match, the array gains one slot per
						// match and ends with no empty entries; two matches end at length 2.
						Array.Resize(ref retDatas, retDatasCnt + 1);
					}
					retDatas[retDatasCnt] = (BattleRuleData)val;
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
			// arg1 id 10 and arg2 id 4 give 4 - 10 = -6, so the larger id comes first.
			return ((BattleRuleData)arg2.Value).id - ((BattleRuleData)arg1.Value).id;	// 多い順
		}

		// ID比較(昇順)
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// arg1 id 4 and arg2 id 10 give -6, so the smaller id comes first.
			return ((BattleRuleData)arg1.Value).id - ((BattleRuleData)arg2.Value).id;	// 少ない順
		}
		#endregion

	}
}
