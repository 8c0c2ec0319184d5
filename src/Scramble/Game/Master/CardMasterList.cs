using System.Collections.Generic;

namespace Scramble.Game.Master
{
	public class CardMasterList : AbstractList
	{
		public CardMasterList()
		{
		}

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="datas">Datas.</param>
		public override void SetData (Scramble.Game.Master.AbstractData[] datas)
		{
			base.SetData (datas);
		}

		/// <summary>
		/// Search the specified searchOption and searchObject.
		/// </summary>
		/// <param name="searchOption">Search option.</param>
		/// <param name="searchObject">Search object.</param>
		public override AbstractData Search (string searchOption, object searchObject)
		{
			// An unknown option returns null, not the default instance made here.
			CardMasterData _result = new CardMasterData();
						
			switch(searchOption)
			{
				case "key":	// Primary key
					// The dictionary indexer throws KeyNotFoundException when the key is missing.
					_result = this.GetCardDataAtKey((int)searchObject);
					break;
				case "id":
					_result = this.GetCardDataAtId((int)searchObject);
					break;
				default:
					_result = null;
					break;
			}
			return _result;
		}

		/// <summary>
		/// Searchs all.
		/// </summary>
		/// <param name="searchOption">Search option.</param>
		/// <param name="searchObject">Search object.</param>
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			CardMasterData[] _result;

			switch(searchOption)
			{
				case "id":
					_result = this.GetCardDatasAtId(searchObject);
					break;
				default :
					_result = null;
					break;
			}
			return _result;
		}

		/// <summary>Sort the specified sortType and sortOption.</summary>
		/// <param name="sortType">Sort type.</param>
		/// <param name="sortOption">Sort option.</param>
		public override void Sort(Scramble.Lib.Api.ServerDataPool.eSortType sortType, string sortOption)
		{
			// The sort works on a copied list, and this.dictionary is rebuilt in that order.
			List<KeyValuePair<string, AbstractData>> list = new List<KeyValuePair<string, AbstractData>>(this.dictionary);
        	switch (sortOption)
        	{
			case "id":
				if (sortType == Scramble.Lib.Api.ServerDataPool.eSortType.DescendingOrder)
				{
					list.Sort(this.IdDescCompare);
				}
				else
				{
					list.Sort(this.IdAsceCompare);
				}
				break;
			default:
				break;
        	}
			// ソートされたリストで更新する
			this.dictionary.Clear();
			foreach(KeyValuePair<string, AbstractData> keyValue in list)
			{
				this.dictionary.Add(keyValue.Key, keyValue.Value);
			}
		}

		//--------------------------------------------------
		// 検索用の部品
		//--------------------------------------------------
		private CardMasterData GetCardDataAtKey(int key)
		{
			return (CardMasterData)this.dictionary[key.ToString()];
		}

		private CardMasterData GetCardDataAtId(int id)
		{
			CardMasterData _result = new CardMasterData();
			// If no entry matches, null is returned.
			foreach(KeyValuePair<string, AbstractData> keyValue in this.dictionary)
			{
				_result = (CardMasterData)keyValue.Value;
				if (_result.IsMatch("id", id))
				{
					return _result;
				}
			}
			return null;
		}

		private CardMasterData[] GetCardDatasAtId(object id)
		{
			// Starting at zero slots means the result is empty when nothing matches.
			CardMasterData[] _result = new CardMasterData[0];
			int _index = 0;
			foreach(KeyValuePair<string, AbstractData> keyValue in this.dictionary)
			{
				if (((CardMasterData)keyValue.Value).IsMatch("id", id))
				{
					// The array is resized whenever the next index reaches its length.
					if(_result.Length <= (_index + 1))
					{
						System.Array.Resize(ref _result, _index + 1);
					}
					_result[_index] = (CardMasterData)keyValue.Value;
					_index++;
				}
			}
			return _result;
		}

		private int IdDescCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			// Subtracting ids works as a comparison only while the difference fits in an int.
			return ((CardMasterData)(arg2.Value)).id - ((CardMasterData)(arg1.Value)).id;
		}
		
		private int IdAsceCompare(KeyValuePair<string, AbstractData> arg1, KeyValuePair<string, AbstractData> arg2)
		{
			return ((CardMasterData)(arg1.Value)).id - ((CardMasterData)(arg2.Value)).id;
		}
	}
}
