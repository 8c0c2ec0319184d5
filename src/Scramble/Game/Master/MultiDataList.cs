using Scramble.Lib.Api;

namespace Scramble.Game.Master {
	/// <summary>
	/// Data-holding list with no lookup: both searches always return null and Sort does nothing.
	/// </summary>
	public class MultiDataList : AbstractList {
		/// <summary>
		/// マルチデータリストのコンストラクタ
		/// </summary>
		public MultiDataList() : base() {
			
		}

		/// <summary>
		/// データの検索
		/// </summary>
		/// <param name="searchOption">検索対象</param>
		/// <param name="searchObject">検索オブジェクト</param>
		/// <returns>検索結果</returns>
		public override AbstractData Search(string searchOption, object searchObject) {
			return null;
		}
		
		/// <summary>
		/// データの検索
		/// </summary>
		/// <param name="searchOption">検索対象</param>
		/// <param name="searchObject">検索オブジェクト</param>
		/// <returns>検索結果</returns>
		public override AbstractData[] SearchAll(string searchOption, object searchObject) {
            return null; 
		}

		/// <summary>
		/// データの並び替え
		/// </summary>
		/// <param name="sortType">並び替え方法</param>
		/// <param name="sortOption">並び替えキー</param>
		public override void Sort(ServerDataPool.eSortType sortType, string sortOption) {
            
		}
	}
}
