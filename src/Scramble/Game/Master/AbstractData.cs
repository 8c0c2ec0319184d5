/*
 * Defines the record and table base types for client-side copies of server data. Each AbstractData
 * supplies a PrimaryKey and IsMatch. At construction it stamps itself with the HTTP manager's last
 * connection time, when a manager exists. AbstractList keeps records in a string-keyed Dictionary
 * filled by SetData. It offers lookups by key, by position in enumeration order, and by SearchFunc
 * predicate. Subclasses add option-string searches and a Sort that rebuilds the dictionary in
 * sorted insertion order.
 */
namespace Scramble.Game.Master
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Norberex.BaseSystem.Http;
	using Scramble.Lib.Util;
	
	/// <summary>データベースの１要素に相当するデータ</summary>
	[System.Serializable]
	public abstract class AbstractData
	{
		/// <summary>追加のときに代表データのひとつです</summary>
		[SerializeField]
		abstract public string PrimaryKey { get; }

		/// <summary>等価比較をとる</summary>
		abstract public bool IsMatch(string searchObject, object obj);

		/// <summary>この要素の作成時間(ここはUnixTimeで持つ)</summary>
		public long last_connection_time;

		/// <summary>コンストラクタ</summary>
		public AbstractData()
		{
			// Without an HttpManager instance, last_connection_time stays 0.
			if(HttpManager.Instance == null) {
				return;
			}
			last_connection_time = HttpManager.Instance.GetLastConnectionTime ();
			// The value is converted to a DateTime and back through UnixTime before being kept.
			last_connection_time = UnixTime.FromDateTime (UnixTime.FromUnixTime (last_connection_time));
		}

		
		/// <summary>ソート後にふられるインデックスです。0～
		/// この値はManager以下の処理で使われます、ユーザー定義データには使わないでください
		/// (仕様ではなく運用でのきまりです)</summary>
		public int Index { set; get; }
	}
	
	
	
	/// <summary>データリストのインタフェース</summary>
	public abstract class AbstractList
	{
		/// <summary>データテーブルのリスト</summary>
		protected Dictionary<string, AbstractData> dictionary;
		
		/// <summary>検索処理</summary>
		public abstract AbstractData Search(string searchOption, object searchObject);
		
		/// <summary>検索処理(複数一致で返す)</summary>
		public abstract AbstractData[] SearchAll(string searchOption, object searchObject);
		
		/// <summary>ソート処理(自分自身をソートする)
		/// AbstractDataの配列はソートしませんので、GetXXXで得た配列をソートしたとしても、
		/// このクラスなかのDictionaryには影響を及ぼしません
		/// </summary>
		public abstract void Sort(Scramble.Lib.Api.ServerDataPool.eSortType sortType, string sortOption);


		/// <summary> コンストラクタ</summary>
		public AbstractList()
		{ 
			// Every list starts with an empty dictionary, so the members below never see a null
			// one.
			dictionary = new Dictionary<string, AbstractData>();
		}

		/// <summary>(クライアント参照のみ)</summary>
		public ulong updateSyncTime { get; set; }

		/// <summary>データを上書き登録</summary>
		public virtual void SetData(AbstractData[] datas)
		{ 
			// Entries already stored and absent from datas are kept. A null datas array throws.
			for(int i=0; i<datas.Length; ++i) {
				datas[i].Index = i;
				// A later item with the same PrimaryKey replaces an earlier one. Keys "5","5"
				// leave one entry with Index 1.
				dictionary[datas[i].PrimaryKey] = datas[i];
			}
		}
		
		
		/// <summary>リストのうちから１つを応答します(添え字と値が異なります)</summary>
		public virtual AbstractData GetAtIdx(int idx)
		{ 
			// The enumerator is taken before the range checks, so out-of-range idx values (idx >=
			// Count or idx < 0) simply return null.
			Dictionary<string,AbstractData>.KeyCollection.Enumerator it = dictionary.Keys.GetEnumerator();
			if(dictionary.Count <= idx) {
				return null;
			}
			if(idx < 0) {
				return null;
			}
			// The loop runs idx + 1 times. For idx = 2 it calls MoveNext three times and returns
			// the third key's value.
			for(int i=0; i<=idx; ++i) {
				it.MoveNext();
			}
			return dictionary[it.Current];
		}


		/// <summary>GetAtIdxでidx=0のエイリアス</summary>
		public AbstractData First()
		{ 
			return GetAtIdx(0);
		}


		/// <summary>データテーブルのリストをDictionaryで応答</summary>
		public Dictionary<string, AbstractData> GetDataDictionaryRef()
		{ 
			return dictionary;
		}
		
		
		/// <summary>AbstractDataの値部分を配列で返却する</summary>
		public virtual T[] GetDataAll<T>() where T : AbstractData
		{ 
			T[] ret = new T[dictionary.Count];
			// Every stored value must be a T for this copy to succeed.
			dictionary.Values.CopyTo(ret, 0);
			return ret;
		}
		
		/// <summary>AbstractDataの値部分を配列で返却する</summary>
		public List<T> GetDataAll<T>(SearchFunc searchFunc) where T : AbstractData
		{
			List<T> ret = new List<T>();

			// Each value is cast to T as it is enumerated, so all values must be T. Matches keep
			// enumeration order.
			foreach(T val in dictionary.Values) {
				if(searchFunc(val)) {
					ret.Add(val);
				}
			}
			return  ret;
		}
		
		/// <summary>AbstractDataの値部分を一つ返却する</summary>
		public T GetData<T>(SearchFunc searchFunc) where T : AbstractData
		{
			foreach(T val in dictionary.Values) {
				if(searchFunc(val)) {
					return val;
				}
			}
			return null;
		}
		
		/// <summary>存在チェックを行い１つでもあれば、削除を行う</summary>
		public virtual void Remove(string[] primaryKeys)
		{ 
			foreach(string key in primaryKeys) {
				dictionary.Remove(key);
			}
		}
		
		
		
		/// <summary>存在チェックを行い１つでもあれば、削除を行う</summary>
		public void Remove<T>(SearchFunc searchFunc) where T : AbstractData
		{ 
			// Keys are copied into a list first, because removing entries while enumerating
			// dictionary.Keys would invalidate the enumerator.
			List< string> primaryKeys = new List<string>(dictionary.Keys);
			foreach(string key in primaryKeys) { 
				if(searchFunc(dictionary[key])) {
					dictionary.Remove (key);
				}
			}
		}
		
		
		/// <summary>Dictionayでの値の型情報を返す</summary>
		public virtual System.Type GetDictionayValueType()
		{ 
			System.Type ret = null;
			// Only the first value is examined. An empty list returns null.
			foreach(AbstractData data in dictionary.Values){
				ret = data.GetType();
				break;
			}
			return ret;
		}
		
		
		/// <summary>登録数を返す</summary>
		public int GetCount()
		{ 
			return dictionary.Count;
		}
		
		
		/// <summary>保持データの全破棄</summary>
		public void Clear()
		{ 
			dictionary.Clear();
		}
		
		/// <summary>プライマリーキーでデータを検索する</summary>
		public virtual AbstractData Search(string primaryKey)
		{
			AbstractData ret = null;
			// A missing key leaves ret at null.
			dictionary.TryGetValue( primaryKey, out ret );
			return ret;
		}
	
		/// <summary> メソッドデリゲートの定義</summary>
		public delegate bool SearchFunc(AbstractData t);
	}
}
