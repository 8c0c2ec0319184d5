/*
 * Holds a replay URL under the constant key "0", so all records share one key. GetData returns the
 * first entry of the pool's ReplayUrlData list.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ReplayUrlData : AbstractData
	{
		[SerializeField]
		public string		m_url;

		//================================================================================
		
		public override string		PrimaryKey		{	get { return "0"; }}

		public override bool		IsMatch(string searchObject, System.Object obj)
		{
			return true;
		}

		public static ReplayUrlData GetData()
		{
			return ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ReplayUrlData).GetAtIdx(0) as ReplayUrlData;
		}
	}
}
