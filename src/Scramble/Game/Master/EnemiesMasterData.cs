using UnityEngine;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	#region Data
	/// <summary>
	/// One enemy appearance row: when, how often and where an enemy shows up, keyed by id.
	/// </summary>
	[System.Serializable]
	public class EnemiesMasterData : AbstractData
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public int belong_group_id;
		[SerializeField]
		public int boss_flag;
		[SerializeField]
		public int apper_condition;
		[SerializeField]
		public int condition_parameter1;
		[SerializeField]
		public int condition_parameter2;
		[SerializeField]
		public int condition_parameter3;
		[SerializeField]
		public int first_apper_time;
		[SerializeField]
		public int apper_interval;
		[SerializeField]
		public int apper_rate;
		[SerializeField]
		public int apper_position;
		
		public EnemiesMasterData()
		{
		}
		
		#region implement

		public override string PrimaryKey {
			get {
				return this.id.ToString();
			}
		}

		/// <summary>
		/// No search field is handled, so every field-based search on this type finds nothing.
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			switch ( searchObject ) {
			default:
				return false;	
			}
		}
		#endregion
		
		/////////////////////////////////////////////////
		/// Statics
		/////////////////////////////////////////////////
		public static EnemiesMasterData GetMaster(int primaryKey)
		{
			// Searches by the string form of the key; the list only handles "key" with an int, so
			// a string option falls through to its default and yields null.
			EnemiesMasterData thisMaster = null;
			// Throws NullReferenceException if the pool holds no list of this type.
			EnemiesMasterList myList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EnemiesMasterData) as EnemiesMasterList;
			thisMaster = myList.Search(primaryKey.ToString()) as EnemiesMasterData;
			
			return thisMaster;
		}

	
	/////////////////////////////////////////////////
	/// enums
	/////////////////////////////////////////////////
	public enum AppearPos{
		/// <summary>
		/// Values are stored as ints in apper_position, so these numbers must stay unchanged to
		/// match the table data.
		/// </summary>
		NONE						= 0, // 画面外
		RANDOM						= 1, // ランダム
		FOLLOW						= 2, // 出現部隊の後ろ(出現部隊の前の場合もある)
		SORTIE_COUNTER_UNLIMITED 	= 3, // 出撃門前(制限なし)
		SORTIE_COUNTER_LIMITED 		= 4, // 出撃門前(制限あり)
		SINGLE_COUNTER_UNLIMITED	= 5, // 対単体前(制限なし)
		SINGLE_COUNTER_LIMITED 		= 6, // 対単体前(制限あり)
		MULTIATTACK_UNIT_COUNTER_UNLIMITED	= 7, // 複数攻撃の対象前(制限なし)
		MULTIATTACK_UNIT_COUNTER_LIMITED	= 8, // 複数攻撃の対象前(制限あり)
		FORT_CAMP					=  9, // 砦・キャンプ前
		CAMP 						= 10, // キャンプ前
		ALL_COUNTER					= 11, // カウンター地点全(制限なし)
		LEFT_TOP					= 12,	// 画面左上
		LEFT_MIDDLE					= 13,	// 画面左中
		LEFT_BOTTOM					= 14,	// 画面左下
		CENTER_TOP					= 15,	// 画面中上
		CENTER_MIDDLE				= 16,	// 画面中央
		CENTER_BOTTOM				= 17,	// 画面中下
		RIGHT_TOP					= 18,	// 画面右上
		RIGHT_MIDDLE				= 19,	// 画面右中
		RIGHT_BOTTOM				= 20,	// 画面右下
		ALL_COUNTER_LIMITED			= 21,	// カウンター地点全(制限あり)
		RANDOM_TOP					= 22,	// ランダム(上)
		LR_TOP						= 23,	// 左右(上)
		LR_FORT_CENTER				= 24,	// 左右(砦・中央)
		FOLLOW_BACK					= 25,	// 出現部隊の後ろ(後ろのみ)
		/// <summary>
		/// The X and Y suffixes pick one cell of a three by three grid inside each screen area;
		/// numbering runs X first, then Y, from 26 up to 106.
		/// </summary>
		LEFT_TOP_X1_Y1				= 26,	// 左上X1Y1
		LEFT_TOP_X2_Y1				= 27,	// 左上X2Y1
		LEFT_TOP_X3_Y1				= 28,	// 左上X3Y1
		LEFT_TOP_X1_Y2				= 29,	// 左上X1Y2
		LEFT_TOP_X2_Y2				= 30,	// 左上X2Y2
		LEFT_TOP_X3_Y2				= 31,	// 左上X3Y2
		LEFT_TOP_X1_Y3				= 32,	// 左上X1Y3
		LEFT_TOP_X2_Y3				= 33,	// 左上X2Y3
		LEFT_TOP_X3_Y3				= 34,	// 左上X3Y3
		CENTER_TOP_X1_Y1			= 35,	// 中上X1Y1
		CENTER_TOP_X2_Y1			= 36,	// 中上X2Y1
		CENTER_TOP_X3_Y1			= 37,	// 中上X3Y1
		CENTER_TOP_X1_Y2			= 38,	// 中上X1Y2
		CENTER_TOP_X2_Y2			= 39,	// 中上X2Y2
		CENTER_TOP_X3_Y2			= 40,	// 中上X3Y2
		CENTER_TOP_X1_Y3			= 41,	// 中上X1Y3
		CENTER_TOP_X2_Y3			= 42,	// 中上X2Y3
		CENTER_TOP_X3_Y3			= 43,	// 中上X3Y3
		RIGHT_TOP_X1_Y1				= 44,	// 右上X1Y1
		RIGHT_TOP_X2_Y1				= 45,	// 右上X2Y1
		RIGHT_TOP_X3_Y1				= 46,	// 右上X3Y1
		RIGHT_TOP_X1_Y2				= 47,	// 右上X1Y2
		RIGHT_TOP_X2_Y2				= 48,	// 右上X2Y2
		RIGHT_TOP_X3_Y2				= 49,	// 右上X3Y2
		RIGHT_TOP_X1_Y3				= 50,	// 右上X1Y3
		RIGHT_TOP_X2_Y3				= 51,	// 右上X2Y3
		RIGHT_TOP_X3_Y3				= 52,	// 右上X3Y3
		LEFT_MIDDLE_X1_Y1			= 53,	// 左中X1Y1
		LEFT_MIDDLE_X2_Y1			= 54,	// 左中X2Y1
		LEFT_MIDDLE_X3_Y1			= 55,	// 左中X3Y1
		LEFT_MIDDLE_X1_Y2			= 56,	// 左中X1Y2
		LEFT_MIDDLE_X2_Y2			= 57,	// 左中X2Y2
		LEFT_MIDDLE_X3_Y2			= 58,	// 左中X3Y2
		LEFT_MIDDLE_X1_Y3			= 59,	// 左中X1Y3
		LEFT_MIDDLE_X2_Y3			= 60,	// 左中X2Y3
		LEFT_MIDDLE_X3_Y3			= 61,	// 左中X3Y3
		CENTER_MIDDLE_X1_Y1			= 62,	// 中中X1Y1
		CENTER_MIDDLE_X2_Y1			= 63,	// 中中X2Y1
		CENTER_MIDDLE_X3_Y1			= 64,	// 中中X3Y1
		CENTER_MIDDLE_X1_Y2			= 65,	// 中中X1Y2
		CENTER_MIDDLE_X2_Y2			= 66,	// 中中X2Y2
		CENTER_MIDDLE_X3_Y2			= 67,	// 中中X3Y2
		CENTER_MIDDLE_X1_Y3			= 68,	// 中中X1Y3
		CENTER_MIDDLE_X2_Y3			= 69,	// 中中X2Y3
		CENTER_MIDDLE_X3_Y3			= 70,	// 中中X3Y3
		RIGHT_MIDDLE_X1_Y1			= 71,	// 右中X1Y1
		RIGHT_MIDDLE_X2_Y1			= 72,	// 右中X2Y1
		RIGHT_MIDDLE_X3_Y1			= 73,	// 右中X3Y1
		RIGHT_MIDDLE_X1_Y2			= 74,	// 右中X1Y2
		RIGHT_MIDDLE_X2_Y2			= 75,	// 右中X2Y2
		RIGHT_MIDDLE_X3_Y2			= 76,	// 右中X3Y2
		RIGHT_MIDDLE_X1_Y3			= 77,	// 右中X1Y3
		RIGHT_MIDDLE_X2_Y3			= 78,	// 右中X2Y3
		RIGHT_MIDDLE_X3_Y3			= 79,	// 右中X3Y3
		LEFT_BOTTOM_X1_Y1			= 80,	// 左下X1Y1
		LEFT_BOTTOM_X2_Y1			= 81,	// 左下X2Y1
		LEFT_BOTTOM_X3_Y1			= 82,	// 左下X3Y1
		LEFT_BOTTOM_X1_Y2			= 83,	// 左下X1Y2
		LEFT_BOTTOM_X2_Y2			= 84,	// 左下X2Y2
		LEFT_BOTTOM_X3_Y2			= 85,	// 左下X3Y2
		LEFT_BOTTOM_X1_Y3			= 86,	// 左下X1Y3
		LEFT_BOTTOM_X2_Y3			= 87,	// 左下X2Y3
		LEFT_BOTTOM_X3_Y3			= 88,	// 左下X3Y3
		CENTER_BOTTOM_X1_Y1			= 89,	// 中下X1Y1
		CENTER_BOTTOM_X2_Y1			= 90,	// 中下X2Y1
		CENTER_BOTTOM_X3_Y1			= 91,	// 中下X3Y1
		CENTER_BOTTOM_X1_Y2			= 92,	// 中下X1Y2
		CENTER_BOTTOM_X2_Y2			= 93,	// 中下X2Y2
		CENTER_BOTTOM_X3_Y2			= 94,	// 中下X3Y2
		CENTER_BOTTOM_X1_Y3			= 95,	// 中下X1Y3
		CENTER_BOTTOM_X2_Y3			= 96,	// 中下X2Y3
		CENTER_BOTTOM_X3_Y3			= 97,	// 中下X3Y3
		RIGHT_BOTTOM_X1_Y1			= 98,	// 右下X1Y1
		RIGHT_BOTTOM_X2_Y1			= 99,	// 右下X2Y1
		RIGHT_BOTTOM_X3_Y1			= 100,	// 右下X3Y1
		RIGHT_BOTTOM_X1_Y2			= 101,	// 右下X1Y2
		RIGHT_BOTTOM_X2_Y2			= 102,	// 右下X2Y2
		RIGHT_BOTTOM_X3_Y2			= 103,	// 右下X3Y2
		RIGHT_BOTTOM_X1_Y3			= 104,	// 右下X1Y3
		RIGHT_BOTTOM_X2_Y3			= 105,	// 右下X2Y3
		RIGHT_BOTTOM_X3_Y3			= 106,	// 右下X3Y3
		FRIEND_SERVANT				= 107,	// 味方砦(3体目のLeader)
		HOME_FORT_RIGHT				= 108,	// 自砦(右側)
		HOME_FORT_LEFT				= 109,	// 自砦(左側)
	}	
}
	#endregion
}
