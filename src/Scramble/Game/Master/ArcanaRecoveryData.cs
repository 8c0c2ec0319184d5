/*
 * Record of which finished content to recover from, held as a type string, a detail id and a
 * treasure box id. One CreateData overload fills it from the first finish record pooled for a
 * result screen type. The other sets the values directly and marks is_skip.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class ArcanaRecoveryData : AbstractData {
		[SerializeField]
		public string type = string.Empty;
		[SerializeField]
		public int detail_id;
		[SerializeField]
		public int treasure_box_id;
		[SerializeField]
		public bool is_skip;
					
		public override string PrimaryKey
		{
			// The type string itself is the key, so records with the same type share a key.
			get { return ( type ).ToString(); }
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			// Only the "type" field can be matched; any other search name returns false, and a
			// non-string obj makes the cast throw.
			switch (searchObject) {
				case "type":
					return (string)obj == PrimaryKey;

				default:
					return false;
				}
		}

		public void CreateData(SceneRoot_Result.eResultType resultType){
			// is_skip is cleared even when no case below matches, and in that case the other
			// fields keep their previous values.
			is_skip = false;
			switch(resultType){
				case SceneRoot_Result.eResultType.StoryQuest:
					var questFinishData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.QuestFinishData).GetAtIdx(0) as QuestFinishData;
					if(questFinishData != null)
					{
						type = "story";
						// int.Parse throws if the stored id is not a plain integer string.
						detail_id = int.Parse(questFinishData.quest_detail_id);
						treasure_box_id = questFinishData.treasure_box_id;
					}
					break;
				case SceneRoot_Result.eResultType.SubQuest:
					var subQuestFinishData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.SubQuestFinishData).GetAtIdx(0) as SubQuestFinishData;
					if( subQuestFinishData != null )
					{
						type = "sub";
						detail_id = int.Parse( subQuestFinishData.event_quest_id );
						treasure_box_id = subQuestFinishData.treasure_box_id;
					}
					break;
				// EventQuest falls through and is handled the same way as EventQuestMatch.
				case SceneRoot_Result.eResultType.EventQuest:
					
				case SceneRoot_Result.eResultType.EventQuestMatch:
					var eventQuestFinishData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.EventQuestFinishData).GetAtIdx(0) as EventQuestFinishData;
					if( eventQuestFinishData != null )
					{
						type = "event";
						detail_id = int.Parse( eventQuestFinishData.event_quest_id );
						treasure_box_id = eventQuestFinishData.treasure_box_id;
					}
					break;
				case SceneRoot_Result.eResultType.Battle:					
				case SceneRoot_Result.eResultType.EventBattle:
					var battleFinishData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleFinishData).GetAtIdx(0) as BattleFinishData;
					if(battleFinishData != null)
					{
						type = "battle";
						detail_id = int.Parse( battleFinishData.battle_id );
						treasure_box_id = battleFinishData.treasure_box_id;
					}
					break;
			}


		}

		public void CreateData(string questType, int detailId){
			type = questType;
			detail_id = detailId;
			// This form carries no treasure box, and is_skip marks that the values were set
			// directly rather than taken from a finish record.
			treasure_box_id = 0;
			is_skip = true;
		}

	}
}
