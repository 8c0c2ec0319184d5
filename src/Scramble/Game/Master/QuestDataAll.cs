/*
 * Groups the arrays of world, area, chapter, quest, quest detail, reward and mission masters into
 * one serializable object, together with the user quest detail and mission records, and has no
 * logic of its own.
 */
using Scramble.Lib.Api;

using System;
using UnityEngine;

namespace Scramble.Game.Master
{
    [Serializable]
    public class QuestDataAll
    {
		[SerializeField]
        public WorldMasterData[] worlds;
		[SerializeField]
		public AreaMasterData[] areas;
		[SerializeField]
		public ChapterMasterData[] chapters;
		[SerializeField]
		public QuestMasterData[] quests;
		[SerializeField]
		public QuestDetailMasterData[] quest_details;
		[SerializeField]
		public QuestRewardMasterData[] quest_rewards;
		[SerializeField]
		public MissionMasterData[] missions;
		[SerializeField]
        public UserQuestDetailData[] user_quest_details;
		[SerializeField]
		public UserQuestMissionData[] user_quest_detail_missions;
    }
}
