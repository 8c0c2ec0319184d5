/*
 * Defines the web-view page record, which is matched by id or page_name, and its list type in
 * ServerDataPool. WebViewPageList.Search and SearchAll do real lookups only for "id" and
 * "page_name", scanning entries through WebViewPageData.IsMatch. Unknown options yield null, and
 * the list's Sort does nothing.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
[System.Serializable]
public class WebViewPageData : AbstractData
{
		[SerializeField] public int id;
		[SerializeField] public string page_name;
		[SerializeField] public string file_name;

		public WebViewPageData ()
		{
		}

		public override string PrimaryKey {
			get { return id.ToString (); }
		}

		/// <summary>
		/// obj must be a string or null, because it is cast with (string). For "id" it is compared
		/// with PrimaryKey, so page 12 matches "12", but a boxed 12 throws InvalidCastException.
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			switch (searchObject) {
			case "id":
				return ((string)obj == this.PrimaryKey);
			case "page_name":
				return ((string)obj == this.page_name);
			}
			return false;
		}
}

public class WebViewPageList : AbstractList
{
		public WebViewPageList() {}

		public override AbstractData Search (string searchOption, object searchObject)
		{
			AbstractData result = new WebViewPageData ();
			switch (searchOption) {
			// The "key" option performs no lookup and returns the newly made, empty
			// WebViewPageData.
			case "key":
				break;
			case "id":
			case "page_name":
				result = GetData (searchOption, searchObject);
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		public override AbstractData[] SearchAll (string searchOption, object searchObject)
		{
			AbstractData[] result = null;
			switch (searchOption) {
			// Here "key" returns null, which differs from Search.
			case "key":
				break;
			case "id":
			case "page_name":
				result = GetDatas (searchOption, searchObject);
				break;
			default:
				result = null;
				break;
			}
			return result;
		}

		/// <summary>
		/// When nothing matches, null is returned, so callers can tell
		/// a miss from a hit.
		/// </summary>
		private WebViewPageData GetData (string searchOption, object searchObject)
		{
			WebViewPageData result = new WebViewPageData ();
			foreach (var item in dictionary) {
				result = item.Value as WebViewPageData;
				if (result.IsMatch (searchOption, searchObject)) {
					return result;
				}
			}
			return null;
		}

		private WebViewPageData[] GetDatas (string searchOption, object searchObject)
		{
			// The array starts with one slot and is resized to index + 1 on each match. One match
			// keeps length 1 and two matches give length 2, so no empty slot is returned.
			WebViewPageData[] result = new WebViewPageData[1];
			int index = 0;
			bool matched = false;
			foreach (var item in dictionary) {
				if ((item.Value as WebViewPageData).IsMatch (searchOption, searchObject)) {
					matched = true;
					if (result.Length <= index + 1) {
						System.Array.Resize (ref result, index + 1);
					}
					result [index] = item.Value as WebViewPageData;
					index++;
				}
			}
			if (!matched) {
				return null;
			}
			return result;
		}

        public override void SetData (AbstractData[] datas)
		{
			base.SetData (datas);
		}

		private WebViewPageData GetDataAtKey (int key)
		{
			return dictionary [key.ToString ()] as WebViewPageData;
		}

		/// <summary>
		/// Empty, so sorting leaves the entries in their current order.
		/// </summary>
		public override void Sort (ServerDataPool.eSortType sortType, string sortOption)
		{
		}
}
}
