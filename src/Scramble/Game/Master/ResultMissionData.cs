/*
 * Holds one mission result per record, keyed by the inherited Index. GetData returns every record
 * of the pool's ResultMissionData list through GetDataAll.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ResultMissionData : AbstractData
	{
		/// <summary>
		/// The values take the default numbering: NotClear is 0, NowClear is 1 and AlreadyClear is
		/// 2.
		/// </summary>
		public enum eStatus
		{
			NotClear,
			NowClear,
			AlreadyClear,
		}
		[SerializeField]
		public int			id;
		[SerializeField]
		public string		description;
		[SerializeField]
		public RewardMasterData	reward;
		[SerializeField]
		public eStatus		status;
		[SerializeField]
		public int			count;
		[SerializeField]
		public int			required_count;
		
		//================================================================================

		public static ResultMissionData[] GetData()
		{
			var data = ServerDataPool.Instance;
			var results = data.GetList(ServerDataPool.eDataType.ResultMissionData).GetDataAll<ResultMissionData>();
			return results;
		}

		//================================

		public override string PrimaryKey{get{ return Index.ToString();}}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			bool ret = true;

			return ret;
		}
	}
}
