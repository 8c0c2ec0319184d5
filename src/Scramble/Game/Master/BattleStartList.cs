/*
 * Stores BattleStartData records keyed by battle_history_id strings and serves the list operations
 * over them. Search looks up a record directly by key or scans for the first one whose IsMatch
 * accepts the battle_history_id value. SearchAll returns every match in an array sized to the
 * match count, and Sort orders the pairs by battle_history_id. Unlike the other lists, Sort clears
 * and refills the dictionary whatever option it receives.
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
	public class BattleStartList : AbstractList
	{	
		#region constructor_destructor_API

		// コンストラクタ
		public BattleStartList()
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
		/// <returns>バトル開始データの参照</returns>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			// 戻り値を作成
			var ret = new BattleStartData();

			// "key" needs searchObject to box an int, turned into the key string; the
			// "battle_history_id" scan hands the same object to IsMatch, which also unboxes an
			// int.
			switch (searchOption)
			{
				case "key":		// キーによるID
					ret = GetBattleStartDataAtKey((int)searchObject);
					break;

				// The option name is the field name itself, because IsMatch on the record only
				// recognises "battle_history_id".
				case "battle_history_id":	// VALUEによるキー
					ret = GetBattleStartData(searchOption, searchObject);
					break;

				// The temporary record created before the switch is discarded here and null is
				// returned.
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
		/// <returns>バトル開始データの配列</returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			// 戻り値を作成
			BattleStartData[] ret;

			switch (searchOption)
			{
				// An empty array means no record matched; null means the option was not
				// recognised.
				case "battle_history_id":		// 指定オプションによる複数取得
					ret = GetBattleStartDatas(searchOption, searchObject);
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
			// The pairs are copied into a list so they can be sorted, then written back below.
			List<KeyValuePair<string, AbstractData>> sortList = new List<KeyValuePair<string, AbstractData>>(dictionary);

			switch (sortOption)
			{
				case "battle_history_id":
					if (sortType == ServerDataPool.eSortType.DescendingOrder)
					{
						sortList.Sort(BattleHistoryIdDescCompare);
					}
					else
					{
						sortList.Sort(BattleHistoryIdAsceCompare);
					}
					break;

				// An unknown option leaves the copy in its enumerated order, which is then written
				// back unchanged.
				default:
					break;
			}

			// ソートされたリストで更新する
			dictionary.Clear();
			// The refill runs after the switch for every option, so the dictionary is always
			// rebuilt from the copied list.
			foreach (var pair in sortList)
			{
				dictionary.Add(pair.Key, pair.Value);
			}
		}

		#endregion

		#region local_method_API

		/// <summary>
		/// キーによって探索
		/// </summary>
		/// <param name="key">キー</param>
		/// <returns>バトル開始データの参照</returns>
		private BattleStartData GetBattleStartDataAtKey(int key)
		{
			return (BattleStartData)dictionary[key.ToString()];
		}

		/// <summary>
		/// バトル開始データの取得
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>バトル開始データの参照</returns>
		private BattleStartData GetBattleStartData(string searchOption, object searchObject)
		{
			var data = new BattleStartData();

			// 完全一致検索
			foreach (var pair in dictionary)
			{
				// The first accepted record is returned at once, so later records with the same
				// history id are never reached.
				data = (BattleStartData)pair.Value;

				if (data.IsMatch(searchOption, searchObject))
				{
					return data;
				}
			}

			return null;
		}

		/// <summary>
		/// バトル開始データの取得
		/// </summary>
		/// <param name="searchOption">探索項目</param>
		/// <param name="searchObject">探索値</param>
		/// <returns>バトル開始データの配列</returns>
		private BattleStartData[] GetBattleStartDatas(string searchOption, object searchObject)
		{

			//----------------------------------
			// バトル開始データを返す為の作成
			//----------------------------------
			BattleStartData[] retDatas = new BattleStartData[ 0 ];


			// ループのカウント
			int retDatasCnt = 0;
			foreach (var val in dictionary.Values)
			{
				if ((val as BattleStartData).IsMatch(searchOption, searchObject))
				{
					// データが足りなくなったら拡張
					if (retDatas.Length <= retDatasCnt + 1)
					{
						// Each match extends the array by exactly one element, keeping its length
						// equal to the number of matches found so far.
						Array.Resize(ref retDatas, retDatasCnt + 1);
					}
					retDatas[retDatasCnt] = (BattleStartData)val;
					retDatasCnt++;
				}
			}
			return retDatas;
		}

		#endregion

		#region sort_comparison_method_API

		// バトル履歴ID比較(降順)
		private int BattleHistoryIdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// arg1 history id 20 and arg2 history id 5 give 5 - 20 = -15, so 20 is placed first.
			return ((BattleStartData)arg2.Value).battle_history_id - ((BattleStartData)arg1.Value).battle_history_id;	// 多い順
		}

		// バトル履歴ID比較(昇順)
		private int BattleHistoryIdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// arg1 history id 5 and arg2 history id 20 give -15, so 5 is placed first.
			return ((BattleStartData)arg1.Value).battle_history_id - ((BattleStartData)arg2.Value).battle_history_id;	// 少ない順
		}
		#endregion

	}
}
