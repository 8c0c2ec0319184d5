/*
 * Serializable record of one mission's state on a quest detail, plus static counters of cleared
 * missions. Each counter walks from quests to quest details and reads the reward master entry
 * named by quest_reward_id. It then tests that entry's three mission ids through IsMissionClear,
 * which scans the user's mission records for the detail and treats a positive completed_at as
 * cleared. GetAllClearMissionLength covers every quest without a difficulty filter. The area and
 * chapter variants filter by difficulty and add the Normal, Hard and Extra passes, and the area
 * count delegates to the chapter count for each chapter.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserQuestMissionData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int quest_detail_id;
        [SerializeField]
        public int mission_id;
        /// <summary>
        /// 未達成時は0
        /// </summary>
        [SerializeField]
        public int completed_at;

        [SerializeField]
        public int event_quest_id;

        [SerializeField]
        public int count;

        /// <summary>
        /// constructor of class.
        /// </summary>
        public UserQuestMissionData()
        {
        }

        /// <summary>
        /// Gets a UserQuestMissionData of the specified detailId.
        /// </summary>
        /// <returns>The with detail identifier.</returns>
        /// <param name="detailId">Detail identifier.</param>
        public static UserQuestMissionData[] GetWithDetailId( int detailId )
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // Returns every mission record for one quest detail; IsMissionClear reads a null first
            // slot in this kind of result as no records.
            UserQuestMissionData[] userQuestMissionDatas = serverDataPool.GetList( ServerDataPool.eDataType.UserQuestMissionData ).SearchAll( "quest_detail_id", detailId ) as UserQuestMissionData[];
            return userQuestMissionDatas;
        }

        /// <summary>
        /// Counts over every quest in the master list without a difficulty filter, so the total
        /// includes details whose difficulty is not Normal, Hard or Extra.
        /// </summary>
        public static int GetAllClearMissionLength() {
            int returnClearCount = 0;
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            QuestMasterData[] questMasterData = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).GetDataAll<QuestMasterData>();
            foreach (QuestMasterData data in questMasterData) {
                if (data == null) {
                    continue;
                }

                QuestDetailMasterData[] questDetailDataAll = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", data.id) as QuestDetailMasterData[];
                foreach (QuestDetailMasterData questDetailData in questDetailDataAll) {
                    if (questDetailData == null) {
                        continue;
                    }

                    // The reward entry is looked up with quest_reward_id as a string key. Its
                    // three mission id slots are each tested, so one quest detail adds between 0
                    // and 3 to the count.
                    QuestRewardMasterData questRewardMasterData = serverDataPool.GetList(ServerDataPool.eDataType.QuestRewardMasterData).Search(questDetailData.quest_reward_id.ToString()) as QuestRewardMasterData;

                    // Example: for missions 11, 12 and 13, where 11 has completed_at 5, 12 has
                    // completed_at 0 and 13 has no record, this detail adds 1.
                    if (IsMissionClear(questDetailData.id, questRewardMasterData.mission_id1)) {
                        returnClearCount ++;
                    }
                    if (IsMissionClear(questDetailData.id, questRewardMasterData.mission_id2)) {
                        returnClearCount ++;
                    }
                    if (IsMissionClear(questDetailData.id, questRewardMasterData.mission_id3)) {
                        returnClearCount ++;
                    }
                }
            }

            return returnClearCount;
        }

        /// <summary>
        /// Adds the Normal, Hard and Extra passes for the area.
        /// </summary>
        public static int GetAllClearAreaMissionLength(int areaId) {
            int normalClearCount = GetClearAreaMissionLength(areaId, QuestDetailMasterData.eDifficulty.Normal);
            int hardClearCount = GetClearAreaMissionLength(areaId, QuestDetailMasterData.eDifficulty.Hard);
            int extraClearCount = GetClearAreaMissionLength(areaId, QuestDetailMasterData.eDifficulty.Extra);

            return normalClearCount + hardClearCount + extraClearCount;
        }


        /// <summary>
        /// Delegates each chapter under the area to GetClearChapterMissionLength, which applies the
        /// difficulty filter.
        /// </summary>
        public static int GetClearAreaMissionLength(int areaId, QuestDetailMasterData.eDifficulty difficulty) {
            int returnClearCount = 0;
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            ChapterMasterData[] chapterDataAll = serverDataPool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaId) as ChapterMasterData[];
            foreach (ChapterMasterData chapterData in chapterDataAll) {
                // Skips any chapter with id 0; SearchAll gives no null slot here.
                if (chapterData == null || chapterData.id == 0) {
                    continue;
                }

                returnClearCount += GetClearChapterMissionLength(chapterData.id, difficulty);
            }

            return returnClearCount;
        }

        /// <summary>
        /// Chapter counterpart of GetAllClearAreaMissionLength, adding three difficulty passes.
        /// </summary>
        public static int GetAllClearChapterMissionLength(int chapterId) {
            int normalClearCount = GetClearChapterMissionLength(chapterId, QuestDetailMasterData.eDifficulty.Normal);
            int hardClearCount = GetClearChapterMissionLength(chapterId, QuestDetailMasterData.eDifficulty.Hard);
            int extraClearCount = GetClearChapterMissionLength(chapterId, QuestDetailMasterData.eDifficulty.Extra);

            return normalClearCount + hardClearCount + extraClearCount;
        }

        /// <summary>
        /// Same walk as GetAllClearMissionLength, limited to quests with this chapter_id and to
        /// details of the given difficulty.
        /// </summary>
        public static int GetClearChapterMissionLength(int chapterId, QuestDetailMasterData.eDifficulty difficulty) {
            int returnClearCount = 0;
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            QuestMasterData[] questMasterData = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", chapterId) as QuestMasterData[];
            foreach (QuestMasterData data in questMasterData) {
                if (data == null) {
                    continue;
                }

                QuestDetailMasterData[] questDetailDataAll = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", data.id) as QuestDetailMasterData[];
                foreach (QuestDetailMasterData questDetailData in questDetailDataAll) {
                    if (questDetailData == null) {
                        continue;
                    }

                    // Details of other difficulties are skipped here, unlike
                    // GetAllClearMissionLength, which counts every detail.
                    if (questDetailData.difficulty_enum != difficulty) {
                        continue;
                    }

                    QuestRewardMasterData questRewardMasterData = serverDataPool.GetList(ServerDataPool.eDataType.QuestRewardMasterData).Search(questDetailData.quest_reward_id.ToString()) as QuestRewardMasterData;

                    if (IsMissionClear(questDetailData.id, questRewardMasterData.mission_id1)) {
                        returnClearCount ++;
                    }
                    if (IsMissionClear(questDetailData.id, questRewardMasterData.mission_id2)) {
                        returnClearCount ++;
                    }
                    if (IsMissionClear(questDetailData.id, questRewardMasterData.mission_id3)) {
                        returnClearCount ++;
                    }
                }
            }

            return returnClearCount;
        }

        /// <summary>
        /// Only the first record whose mission_id matches is examined. The break stops the scan
        /// even when that record is incomplete, so a later record with the same mission_id and a
        /// positive completed_at is ignored.
        /// </summary>
        private static bool IsMissionClear (int questDetailId, int missionId ) {
            bool returnFlag = false;

            ServerDataPool serverDataPool = ServerDataPool.Instance;
            UserQuestMissionData[] userMissionDataAll = serverDataPool.GetList(ServerDataPool.eDataType.UserQuestMissionData).SearchAll("quest_detail_id", questDetailId) as UserQuestMissionData[];
            // A null first slot means the detail has no mission records. The array is indexed
            // directly, so SearchAll must return at least one slot.
            if (userMissionDataAll[0] == null) {
                return false;
            }
            foreach (UserQuestMissionData data in userMissionDataAll) {
                if (data.mission_id == missionId) {
                    // Only a strictly positive completed_at counts as cleared; a negative value is
                    // treated like 0.
                    if (0 < data.completed_at) {
                        returnFlag = true;
                    }
                    break;
                }
            }

            return returnFlag;
        }
        
        /// <summary>
        /// Primary key.
        /// </summary>
        /// <returns>The key.</returns>
        public override string PrimaryKey{ get{ return id.ToString(); } }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserQuestMissionData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            switch( searchObject )
            {
                case "id":
                    // id is compared as a string against PrimaryKey, while the other three keys
                    // unbox an int, so the argument type must match the key.
                    return (string)obj == this.PrimaryKey;
                case "quest_detail_id":
                    return (int)obj == this.quest_detail_id;
                case "mission_id":
                    return (int)obj == this.mission_id;
                case "event_quest_id":
                    return (int)obj == this.event_quest_id;
                default:
                    return false;
            }
        }
    }
}
