/*
 * Serializable record of a user's progress on one quest detail, plus static counters of cleared
 * quest details. The counters walk master data downward, from area to chapters, chapter to quests
 * and quest to quest details. They filter by difficulty, look up the user's record through
 * GetWithDetailId and count it when its status is not 1. The area and chapter totals add the
 * Normal, Hard and Extra passes, so each pass rescans the same master lists.
 */
using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class UserQuestDetailData : AbstractData
    {
        [SerializeField]
        public int id;
        [SerializeField]
        public int user_id;
        [SerializeField]
        public int quest_detail_id;
        [SerializeField]
        public int status;
        [SerializeField]
        public string created_at;
        [SerializeField]
        public string updated_at;

        /// <summary>
        /// constructor of class.
        /// </summary>
        public UserQuestDetailData()
        {
        }

        /// <summary>
        /// Example: 4 cleared Normal, 2 Hard and 0 Extra details give 6; details of any other
        /// difficulty are never counted.
        /// </summary>
        public static int GetAreaClearQuestLength(int areaId) {
            int normalQuestLength = GetAreaClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Normal, areaId);
            int hardQuestLegth = GetAreaClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard, areaId);
            int extraQuestLength = GetAreaClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Extra, areaId);

            return normalQuestLength + hardQuestLegth + extraQuestLength;
        }

        /// <summary>
        /// Walks from the area to its chapters, quests and quest details, keeping only details of
        /// the given difficulty. Each detail that is kept costs one search of the user records
        /// through GetWithDetailId.
        /// </summary>
        public static int GetAreaClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty difficulty, int areaId) {
            int clearCount = 0;
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // The null entries skipped below come from the quest and quest detail SearchAll, which
            // return a single null slot when nothing matches.
            ChapterMasterData[] chapterDataAll =  serverDataPool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaId ) as ChapterMasterData[];
            foreach (ChapterMasterData data in chapterDataAll) {
                if (data == null) {
                    continue;
                }

                QuestMasterData[] questMasterData = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", data.id ) as QuestMasterData[];
                foreach (QuestMasterData questData in questMasterData) {
                    if (questData == null) {
                        continue;
                    }

                    QuestDetailMasterData[] questDetailDataAll = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", questData.id) as QuestDetailMasterData[];
                    foreach (QuestDetailMasterData questDetailData in questDetailDataAll) {
                        if (questDetailData == null) {
                            continue;
                        }

                        if (questDetailData.difficulty_enum != difficulty) {
                            continue;
                        }

                        UserQuestDetailData userQuestDetailData = UserQuestDetailData.GetWithDetailId(questDetailData.id);
                        // A missing user record counts as status 1, the same as an explicit 1, so
                        // neither adds to the count.
                        int status = userQuestDetailData != null ? userQuestDetailData.status : 1;

                        // Any status other than 1 counts as cleared. Example: records with
                        // statuses 1, 2 and 3, plus one detail with no record, give 2.
                        if (status != 1) {
                            clearCount++;
                        }
                    }
                }
            }

            return clearCount;
        }

        /// <summary>
        /// Chapter counterpart of GetAreaClearQuestLength, adding the three difficulty passes.
        /// </summary>
        public static int GetChapterClearQuestLength(int chapterId) {
            int normalQuestLength = GetChapterClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Normal, chapterId);
            int hardQuestLegth = GetChapterClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Hard, chapterId);
            int extraQuestLength = GetChapterClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty.Extra, chapterId);

            return normalQuestLength + hardQuestLegth + extraQuestLength;
        }

        public static int GetChapterClearQuestLengthWithDifficulty(QuestDetailMasterData.eDifficulty difficulty, int chapterId) {
            int clearCount = 0;
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            
            // Same walk as the area version without the chapter level, starting from quests whose
            // chapter_id is chapterId.
            QuestMasterData[] questMasterData = serverDataPool.GetList(ServerDataPool.eDataType.QuestMasterData).SearchAll("chapter_id", chapterId ) as QuestMasterData[];
            foreach (QuestMasterData questData in questMasterData) {
                if (questData == null) {
                    continue;
                }

                QuestDetailMasterData[] questDetailDataAll = serverDataPool.GetList(ServerDataPool.eDataType.QuestDetailMasterData).SearchAll("quest_id", questData.id) as QuestDetailMasterData[];
                foreach (QuestDetailMasterData questDetailData in questDetailDataAll) {
                    if (questDetailData == null) {
                        continue;
                    }

                    if (questDetailData.difficulty_enum != difficulty) {
                        continue;
                    }

                    UserQuestDetailData userQuestDetailData = UserQuestDetailData.GetWithDetailId(questDetailData.id);
                    int status = userQuestDetailData != null ? userQuestDetailData.status : 1;

                    if (status != 1) {
                        clearCount++;
                    }
                }
            }

            return clearCount;
        }

        /// <summary>
        /// Gets a UserQuestDetailData of the specified detailId.
        /// </summary>
        /// <returns>The with detail identifier.</returns>
        /// <param name="detailId">Detail identifier.</param>
        public static UserQuestDetailData GetWithDetailId( int detailId )
        {
            ServerDataPool serverDataPool = ServerDataPool.Instance;
            // Returns the first record whose quest_detail_id equals detailId, or null when there
            // is none. detailId must stay a boxed int because IsMatch unboxes it for this key.
            UserQuestDetailData userQuestDetailData = serverDataPool.GetList( ServerDataPool.eDataType.UserQuestDetailData ).Search( "quest_detail_id", detailId ) as UserQuestDetailData;
            return userQuestDetailData;
        }

        /// <summary>
        /// Primary key.
        /// </summary>
        /// <returns>The key.</returns>
        public override string PrimaryKey{ get{ return id.ToString(); } }

        /// <summary>
        /// Determines whether the <see cref="Scramble.Game.Master.UserQuestDetailData"/> is match.
        /// </summary>
        /// <returns><c>true</c> if matched term; otherwise, <c>false</c>.</returns>
        /// <param name="searchObject">Search object.</param>
        /// <param name="obj">The searchObject.</param>
        public override bool IsMatch( string searchObject, object obj )
        {
            switch( searchObject )
            {
                case "id":
                    // The id key compares a string against PrimaryKey, so callers pass id as a
                    // string, whereas quest_detail_id needs a boxed int; passing the wrong type
                    // makes the cast throw.
                    return (string)obj == this.PrimaryKey;
                case "quest_detail_id":
                    return (int)obj == this.quest_detail_id;
                default:
                    return false;
            }
        }
    }
}
