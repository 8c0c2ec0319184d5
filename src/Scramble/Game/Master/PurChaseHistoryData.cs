/*
 * Holds one serializable record of two stone counts and reads it from index 0 of the pool's
 * purchase-history list. The fixed key "0" and an IsMatch that accepts every query treat the table
 * as a single row.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	// This class represents the PurChaseHistory table.
	[Serializable]
	public class PurChaseHistoryData : AbstractData
	{
		[SerializeField]
		public int vermillion_stone;    // 本バージョンでの累計課金によるパール所持量
		[SerializeField]
		public int free_vermillion_stone;   // 本バージョンでのフリーパール所持量

		public PurChaseHistoryData() { }
		public override string PrimaryKey { get { return "0"; } }

		public override bool IsMatch( string searchObject, object obj )
		{
			return true;
		}

		// データを取得する
		public static PurChaseHistoryData GetData()
		{
			ServerDataPool inst = ServerDataPool.Instance;
			PurChaseHistoryData data = inst.GetList(ServerDataPool.eDataType.PurChaseHistoryData).GetAtIdx( 0) as PurChaseHistoryData;

			return data;
		}

	}
}
