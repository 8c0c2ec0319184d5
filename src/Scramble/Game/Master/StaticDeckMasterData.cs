/*
 * Describes a fixed-deck master row: a name, a group, a lord with its level and eight card id and
 * level pairs, looked up by id or as a whole set from the server data pool.
 */
using System;

using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// 固定デッキマスターデータの構造
	/// </summary>
	[Serializable]
	public class StaticDeckMasterData : AbstractData
	{
		#region AbstractData
		public int id;// Primary
		public int static_deck_group_id;
		public string name;
		public int lord_id;
		public int lord_level;
		public int card_id_1;
		public int card_level_1;
		public int card_id_2;
		public int card_level_2;
		public int card_id_3;
		public int card_level_3;
		public int card_id_4;
		public int card_level_4;
		public int card_id_5;
		public int card_level_5;
		public int card_id_6;
		public int card_level_6;
		public int card_id_7;
		public int card_level_7;
		public int card_id_8;
		public int card_level_8;

		
		public override string PrimaryKey { get { return id.ToString(); } }

		public override bool IsMatch( string searchObject, object obj )
		{
			switch ( searchObject )
			{
				case "id":
					// The id search expects obj as a string and compares it with PrimaryKey.
					return ( (string)obj == this.PrimaryKey );
				case "static_deck_group_id":
					// The group search expects obj as a boxed int; any other type throws
					// InvalidCastException.
					return ( (int)obj == this.static_deck_group_id );
				default:
					return false;
			}
		}
		#endregion

		public static StaticDeckMasterData GetMaster(int id )
        {
			var instance = ServerDataPool.Instance;
			// Search gets the id as text, and the as cast yields null when the found entry is
			// another type.
			StaticDeckMasterData result = instance.GetList(ServerDataPool.eDataType.StaticDeckMasterData).Search(id.ToString()) as StaticDeckMasterData;
			return result;
		}
		public static StaticDeckMasterData[] GetMasterALL()
		{
			var instance = ServerDataPool.Instance;
			// Returns every row of this type in the pool, with no filtering by group.
			var resultArr = instance.GetList(ServerDataPool.eDataType.StaticDeckMasterData).GetDataAll<StaticDeckMasterData>();
			return resultArr;
		}
	}
}
