using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class BingoFramesDataList : AbstractList
	{
		public BingoFramesDataList()
		{}

		public override void SetData(AbstractData[] datas)
		{
			base.SetData (datas);
		}

		/// <summary>
		/// The boxed int is converted to a string inside GetBingoFramesDataAtId, because IsMatch
		/// compares strings.
		/// </summary>
		public override AbstractData Search(string searchOption, object searchObject)
		{
			BingoFramesData ret = new BingoFramesData();
			switch(searchOption) {
			case "id":
				ret = GetBingoFramesDataAtId((int)searchObject);
				break;
			default :
				ret = null;
				break;
			}
			return ret;
		}
		
		public override AbstractData[] SearchAll(string searchOption, object searchObject)
		{
			BingoFramesData[] ret;
			switch(searchOption) {
			case "frame_id":
				ret = GetBingoFramesDataTableAtTableId(searchObject);
				break;
			default :
				ret = null;
				break;
			}
			
			return ret;
		}

		public override void Sort(ServerDataPool.eSortType sortType, string sortOption)
		{}

		/// <summary>
		/// Returns the first match. If nothing matches, it returns null.
		/// </summary>
		private BingoFramesData GetBingoFramesDataAtId(int id)
		{
			BingoFramesData ret = null;
			foreach( var data in this.dictionary )	{
				BingoFramesData item = (BingoFramesData)data.Value;
				if (item.IsMatch("id", id.ToString()))
				{
					ret = item;
					break;
				}
			}
			
			return ret;
		}

		/// <summary>
		/// tableId is passed to IsMatch unchanged, so it must already be a string. The array starts
		/// empty, so no match yields an empty array.
		/// </summary>
		private BingoFramesData[] GetBingoFramesDataTableAtTableId(object tableId)
		{
			BingoFramesData[] ret = new BingoFramesData[0];
			int c = 0;
			foreach( var data in this.dictionary ) {
				if (((BingoFramesData)data.Value).IsMatch("frame_id", tableId))
				{
					if (ret.Length <= c + 1)   {
						System.Array.Resize(ref ret, c + 1);
					}
					ret[c] = (BingoFramesData)data.Value;
					++c;
				}
			}
			return ret;
		}
	}
}
