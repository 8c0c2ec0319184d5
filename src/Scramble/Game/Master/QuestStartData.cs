/*
 * Holds one quest start record keyed by user_quest_detail_history_id; GetData reads the first
 * entry of the pool's QuestStartData list.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	public class QuestStartData : AbstractData
	{
		[SerializeField]
		public int 						user_quest_detail_history_id;

		//================================================================================

		public override string 			PrimaryKey{get{ return user_quest_detail_history_id.ToString();}}

		//================================================================================

		public static QuestStartData	GetData()
		{
			var data = ServerDataPool.Instance;
			var result = data.GetList(ServerDataPool.eDataType.QuestStartData).GetAtIdx(0) as QuestStartData;
			return result;
		}

		public override bool				IsMatch(string searchObject, System.Object obj)
		{
			bool result = false;

			switch(searchObject)
			{
				// obj must be a boxed int here, not a string. Any other option gives false.
				case "user_quest_detail_history_id":	result = (int)obj == user_quest_detail_history_id?true:false;	break;
				default:break;
			}

			return result;
		}
	}
}
