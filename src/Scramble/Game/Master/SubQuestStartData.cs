/*
 * Holds a single start record keyed by user_event_quest_history_id. GetData returns the first
 * entry of the pool's SubQuestStartData list, and IsMatch compares that id with obj, which must
 * box an int.
 */
using UnityEngine;

namespace Scramble.Game.Master
{
	public class SubQuestStartData : AbstractData {
		public int user_event_quest_history_id;
		public override string PrimaryKey {
			get {
				return user_event_quest_history_id.ToString ();
			}
		}
		
		public static SubQuestStartData GetData(){
			var serverList =Lib.Api.ServerDataPool.Instance;
			SubQuestStartData ret =serverList.GetList (Lib.Api.ServerDataPool.eDataType.SubQuestStartData).GetAtIdx (0) as SubQuestStartData;
			return ret;
		}
		
		public override bool IsMatch (string searchObject,object obj){
			bool is_match = false;
			switch (searchObject) { 
			case "user_event_quest_history_id":
				is_match = ((int)obj == user_event_quest_history_id) ? true : false;
				break;
			}
			return is_match;
		}
	}
}
