/*
 * Describes one entry of a bingo frame: position is either a cell number or a line name such as
 * "top_row", and trophy_id is its reward. Static helpers read all entries, the entries of one
 * frame_id through BingoFramesDataList, or only the line entries of a frame.
 */
using Scramble.Lib.Api;
using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class BingoFramesData : AbstractData 
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public int frame_id;

		[SerializeField]
		public string position;

		[SerializeField]
		public int trophy_id;

		/// <summary>
		/// Only whole numbers 1 to 9 are returned; anything else maps to 9999, so "5" gives 5 while
		/// "0", "12" and "top_row" give 9999.
		/// </summary>
		public int PositionInt
		{ 
			get {
				int v;
				bool result = int.TryParse(position, out v);
				
				if (result == true && v > 0 && v < 10) {
					return v;
				}
				return 9999;
			}
		}

		public override string PrimaryKey
		{
			get { return id.ToString(); }
		}
		
		/// <summary>
		/// obj is cast to string and compared with the text form of the field, so passing an int
		/// throws instead of matching.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			switch(searchObject) {
			case "id":
				result = ((string)obj == PrimaryKey);
				break;
			case "frame_id":
				result = ((string)obj == frame_id.ToString());
				break;
			}
			return result;
		}

		public static BingoFramesData[] GetDataAll()
		{
			BingoFramesData[] result = null;
				
			result = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BingoFramesData).GetDataAll<BingoFramesData>();
			
			return result;
		}

		public static BingoFramesData[] GetListAtFrameID(int primaryKey)
		{
			BingoFramesDataList list = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BingoFramesData) as BingoFramesDataList;

			BingoFramesData[] result = list.SearchAll("frame_id", primaryKey.ToString()) as BingoFramesData[];

			return result;
		}

		public static BingoFramesData[] GetLineRewardListAtFrameID(int primaryKey)
		{
			BingoFramesData[] result = GetListAtFrameID(primaryKey);

			// ライン報酬だけ
			List<BingoFramesData> list = new List<BingoFramesData>();
			// Keeps the eight line names (three rows, three columns, two diagonals) and drops
			// numbered cells and any other position.
			for (int Idx = 0; Idx < result.Length; Idx++)
			{
				var item = result[Idx];
				if( item.position == "top_row" ){
					list.Add(item);
				}else if( item.position == "middle_row" ){
					list.Add(item);
				}else if( item.position == "bottom_row" ){
					list.Add(item);
				}else if( item.position == "left_col" ){
					list.Add(item);
				}else if( item.position == "center_col" ){
					list.Add(item);
				}else if( item.position == "right_col" ){
					list.Add(item);
				}else if( item.position == "left_top_diagonal" ){
					list.Add(item);
				}else if( item.position == "right_top_diagonal" ){
					list.Add(item);
				}
			}

			return list.ToArray();
		}
	}
}
