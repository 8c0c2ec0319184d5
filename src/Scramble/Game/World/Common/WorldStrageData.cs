/*
 * Persists world-map navigation state as one JSON string under the "World" key in SettingOnStrage.
 * That state covers the last selected world, area, chapter and story quest, the per-chapter and
 * per-cluster difficulty, the per-world scroll position, and lists of newly opened items. Every
 * static accessor calls GetStarageData, which deserializes a fresh instance from storage or builds
 * an empty one. Each setter changes that instance and writes the whole object back through
 * SetStrageData. Nothing is cached, so lists returned by the getters are detached objects and
 * edits to them are not saved. The nested DifficulyData, NewOpenData and ScrollValueData classes
 * are the serialized list elements.
 */
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Game.LocalSetting;

namespace Scramble.Game.World.Common
{
    /// <summary>
    /// The public fields are what JsonUtility serializes. With nothing stored, ids read as 0 and
    /// lists as empty.
    /// </summary>
    [System.Serializable]
    public class WorldStrageData
    {
        #region init
        /// <summary>
        /// Each last-selected id defaults to 0 when nothing has been stored.
        /// </summary>
        public int lastSelectedWorld;
        public int lastSelectedArea;
        public int lastSelectedChapter;
        public int lastSelectedStoryQuest;
        /// <summary>
        /// Keyed by chapter id: one entry per chapter, holding the difficulty last chosen there.
        /// </summary>
        public List<DifficulyData> lastSelectedStoryQuestDifficulty = new List<DifficulyData>();
        public List<ScrollValueData> lastWorldScrollValue = new List<ScrollValueData>();
        /// <summary>
        /// The plain id lists accept duplicates. SetNewOpen* appends every value given, and
        /// RemoveNewOpen* drops only the first match per call.
        /// </summary>
        public List<int> newOpenWorld = new List<int>();
        public List<int> newOpenArea = new List<int>();
        /// <summary>
        /// Entries here carry display flags, and SetNewOpenChapter keeps them unique by id.
        /// </summary>
        public List<NewOpenData> newOpenChapter = new List<NewOpenData>();
        public List<int> newOpenStoryQuest = new List<int>();
        public List<DifficulyData> newOpenStoryQuestDifficulty = new List<DifficulyData>();
        public List<DifficulyData> lastSelectedSubQuestDifficulty = new List<DifficulyData>();
        public List<NewOpenData> newOpenSubQuestCluster = new List<NewOpenData>();
        public List<DifficulyData> newOpenSubQuestDifficulty = new List<DifficulyData>();

        /// <summary>
        /// Single storage key for the whole serialized object.
        /// </summary>
        private static string key = "World";
        #endregion

        /*----------------------------------------------------------------*/

        #region LastSelectedWorld

        /// <summary>
        /// 最後に選択したワールドIDをセットする
        /// </summary>
        public static void SetLastSelectedWorld( int value ) 
        {
            // Read-modify-write: reloads the stored object, changes one field and saves
            // everything, so no state lives in memory between calls.
            var data = GetStarageData();

            data.lastSelectedWorld = value;

            SetStrageData(data);
        }

        /// <summary>
        /// 最後に選択したワールドIDを取得
        /// </summary>
        public static int GetLastSelectedWorld() 
        {
            return GetStarageData().lastSelectedWorld;
        }

        #endregion

        /*----------------------------------------------------------------*/

        #region NewOpenWorld

        /// <summary>
        /// 開放された新規ワールドIDを登録する
        /// </summary>
        public static void SetNewOpenWorld( int[] value) 
        {
            var data = GetStarageData();
            // Appends without checking, so registering [3, 3] stores two 3s.
            for (int i = 0 ; i < value.Length ; i++)
            {
                data.newOpenWorld.Add( value[i] );
            }

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規ワールドIDリストを返す
        /// </summary>
        public static int[] GetNewOpenWorld() 
        {
            // ToArray returns a new array, so changing it does not touch storage.
            return GetStarageData().newOpenWorld.ToArray();
        }

        /// <summary>
        /// 開放された新規ワールドIDを消去する
        /// </summary>
        public static void RemoveNewOpenWorld( int value ) 
        {
            var data = GetStarageData();

            // List.Remove deletes only the first occurrence, so a duplicated id needs one call per
            // copy. The save runs even when nothing was removed.
            if ( data.newOpenWorld.Contains(value) ) 
            {
                data.newOpenWorld.Remove( value);
            }

            SetStrageData(data);
        }
        #endregion

        /*----------------------------------------------------------------*/

        #region LastSelectedArea

        /// <summary>
        /// 最後に選択したエリアIDをセットする
        /// </summary>
        public static void SetLastSelectedArea( int value ) 
        {
            var data = GetStarageData();

            data.lastSelectedArea = value;

            SetStrageData(data);
        }

        /// <summary>
        /// 最後に選択したエリアIDを取得
        /// </summary>
        public static int GetLastSelectedArea() 
        {
            return GetStarageData().lastSelectedArea;
        }

        #endregion

        /*----------------------------------------------------------------*/

        #region NewOpenArea

        /// <summary>
        /// 開放された新規エリアIDを登録する
        /// </summary>
        public static void SetNewOpenArea( int[] value) 
        {
            var data = GetStarageData();
            // Same unchecked append as SetNewOpenWorld.
            for (int i = 0 ; i < value.Length ; i++)
            {
                data.newOpenArea.Add( value[i] );
            }

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規エリアIDリストを返す
        /// </summary>
        public static int[] GetNewOpenArea() 
        {
            return GetStarageData().newOpenArea.ToArray();
        }

        /// <summary>
        /// 開放された新規エリアIDを消去する
        /// </summary>
        public static void RemoveNewOpenArea( int value ) 
        {
            var data = GetStarageData();

            if ( data.newOpenArea.Contains(value) ) 
            {
                data.newOpenArea.Remove( value);
            }

            SetStrageData(data);
        }
        #endregion

        /*----------------------------------------------------------------*/

        #region LastSelectedChapter

        /// <summary>
        /// 最後に選択したチャプターIDをセットする
        /// </summary>
        public static void SetLastSelectedChapter( int value ) 
        {
            var data = GetStarageData();

            data.lastSelectedChapter = value;

            SetStrageData(data);
        }

        /// <summary>
        /// 最後に選択したチャプターIDを取得
        /// </summary>
        public static int GetLastSelectedChapter() 
        {
            return GetStarageData().lastSelectedChapter;
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region NewOpenChapter
        /// <summary>
        /// 開放された新規チャプターIDを登録する
        /// </summary>
        public static void SetNewOpenChapter( int value) 
        {
            var data = GetStarageData();

            // Returns before saving when the id is already present, so a repeat registration keeps
            // the existing entry's flags.
            for (int i = 0 ; i < data.newOpenChapter.Count ; i++)
            {
                var item = data.newOpenChapter[i];

                if ( item.id == value ) 
                {
                    return ;
                }
            }

            // New entries start with both display flags false.
            var opnedData = new NewOpenData();
            opnedData.id = value;
            opnedData.dispPopup = false;
            opnedData.dispAnim = false;
            data.newOpenChapter.Add( opnedData );

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規チャプターIDリストを返す
        /// </summary>
        public static List<NewOpenData> GetNewOpenChapter() 
        {
            // Returns the list of a freshly deserialized object, so changing its entries or flags
            // is not saved. RemoveNewOpenChapter is the path that updates dispPopup.
            return GetStarageData().newOpenChapter;
        }

        /// <summary>
        /// 開放された新規チャプターIDを消去する
        /// </summary>
        public static void RemoveNewOpenChapter( int value, bool dispPopup = false, bool dispAnim = false) 
        {
            var data = GetStarageData();

            // With dispAnim false, the matching entry is not dropped but moved to the end with
            // dispPopup replaced; only dispAnim true deletes it. Example: [5, 7] with value 5
            // becomes [7, 5]. At index 1 the loop meets 5 again, moves it once more, and stops
            // because index 2 is past the end.
            for (int i = 0 ; i < data.newOpenChapter.Count ; i++)
            {
                var item = data.newOpenChapter[i];

                if ( item.id == value) 
                {
                    data.newOpenChapter.Remove( item );

                    if (dispAnim == false)
                    {
                        item.dispPopup = dispPopup;
                        data.newOpenChapter.Add( item );
                    }
                }
            }

            SetStrageData(data);
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region LastSelectedStoryQuest

        /// <summary>
        /// 最後に選択したストーリークエストIDをセットする
        /// </summary>
        public static void SetLastSelectedStoryQuest( int value ) 
        {
            var data = GetStarageData();

            data.lastSelectedStoryQuest = value;

            SetStrageData(data);
        }

        /// <summary>
        /// 最後に選択したストーリークエストIDを取得
        /// </summary>
        public static int GetLastSelectedStoryQuest() 
        {
            return GetStarageData().lastSelectedStoryQuest;
        }

        #endregion

        /*----------------------------------------------------------------*/

        #region NewOpenStoryQuest

        /// <summary>
        /// 開放された新規ストーリークエストIDを登録する
        /// </summary>
        public static void SetNewOpenStoryQuest( int[] value) 
        {
            var data = GetStarageData();
            for (int i = 0 ; i < value.Length ; i++)
            {
                data.newOpenStoryQuest.Add( value[i] );
            }

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規ストーリークエストIDリストを返す
        /// </summary>
        public static int[] GetNewOpenStoryQuest() 
        {
            return GetStarageData().newOpenStoryQuest.ToArray();
        }

        /// <summary>
        /// 開放された新規ストーリークエストIDを消去する
        /// </summary>
        public static void RemoveNewOpenStoryQuest( int value) 
        {
            var data = GetStarageData();

            if ( data.newOpenStoryQuest.Contains(value) ) 
            {
                data.newOpenStoryQuest.Remove( value );
            }

            SetStrageData(data);
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region LastSelectedStoryQuestDifficulty

        /// <summary>
        /// 最後に選択したストーリークエスト難易度をセットする
        /// </summary>
        public static void SetLastSelectedStoryQuestDifficulty( 
            int chapterId, int difficulty) 
        {
            var data = GetStarageData();

            // The index comes from a second, separate load of storage. It matches data because
            // both loads deserialize the same stored list in the same order.
            var index = GetLastSelectedStoryQuestDifficultyIndex(chapterId);
            if (index == -1)
            {
                var diffData = new DifficulyData();
                diffData.id = chapterId;
                diffData.difficulty = difficulty;
                data.lastSelectedStoryQuestDifficulty.Add (diffData);
            }
            else
            {
                data.lastSelectedStoryQuestDifficulty[index].id = chapterId;
                data.lastSelectedStoryQuestDifficulty[index].difficulty = difficulty;
            }

            SetStrageData(data);
        }

        /// <summary>
        /// 最後に選択したストーリークエスト難易度を取得
        /// </summary>
        public static int GetLastSelectedStoryQuestDifficulty(int chapterId) 
        {
            var data = GetStarageData();

            var index = GetLastSelectedStoryQuestDifficultyIndex(chapterId);
            if (index == -1)
            {
                // Chapters with no stored entry report difficulty 1.
                return 1;
            }

            return data.lastSelectedStoryQuestDifficulty[index].difficulty;
        }

        /// <summary>
        /// Returns -1 both for an empty list and for a missing id, the same value FindIndex gives
        /// when nothing matches.
        /// </summary>
        static int GetLastSelectedStoryQuestDifficultyIndex (int chapterId)
        {
            var data = GetStarageData().lastSelectedStoryQuestDifficulty;
            if (data == null || data.Count == 0)
            {
                return -1;
            }

            var index = data.FindIndex (item => item.id == chapterId);

            return index;
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region NewOpenStoryQuestDifficulty

        /// <summary>
        /// 開放された新規ストーリークエスト難易度を登録する
        /// </summary>
        public static void SetNewOpenStoryQuestDifficulty( 
            int chapterId, int difficulty) 
        {
            var data = GetStarageData();

            // Entries are unique by the pair of id and difficulty, so one chapter can hold several
            // new difficulties, such as (10, 2) and (10, 3).
            for (int i = 0 ; i < data.newOpenStoryQuestDifficulty.Count ; i++)
            {
                var item = data.newOpenStoryQuestDifficulty[i];

                if ( item.id == chapterId &&
                    item.difficulty == difficulty) 
                {
                    return ;
                }
            }

            var opnedData = new DifficulyData();
            opnedData.id = chapterId;
            opnedData.difficulty = difficulty;
            data.newOpenStoryQuestDifficulty.Add( opnedData );

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規ストーリークエスト難易度IDリストを返す
        /// </summary>
        public static List<DifficulyData> GetNewOpenStoryQuestDifficulty() 
        {
            return GetStarageData().newOpenStoryQuestDifficulty;
        }

        /// <summary>
        /// 開放された新規ストーリークエスト難易度を消去する
        /// </summary>
        public static void RemoveNewOpenStoryQuestDifficulty( 
            int chapterId, int difficulty) 
        {
            var data = GetStarageData();

            // Registration keeps each pair unique, so this finds at most one entry to remove.
            for (int i = 0 ; i < data.newOpenStoryQuestDifficulty.Count ; i++)
            {
                var item = data.newOpenStoryQuestDifficulty[i];

                if ( item.id == chapterId &&
                    item.difficulty == difficulty) 
                {
                    data.newOpenStoryQuestDifficulty.Remove( item );
                }
            }

            SetStrageData(data);
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region LastWorldScrollValue

        /// <summary>
        /// 最後のワールドのスクロール量をセットする
        /// </summary>
        public static void SetLastWorldScrollValue( int worldId, float positionX, float positionY ) 
        {
            var data = GetStarageData();

            // Upsert keyed by world id: the first save appends an entry, and later saves overwrite
            // both coordinates.
            var index = GetLastWorldScrollValueIndex(worldId);
            if (index == -1)
            {
                var worldData = new ScrollValueData();
                worldData.id = worldId;
                worldData.positionX = positionX;
                worldData.positionY = positionY;
                data.lastWorldScrollValue.Add (worldData);
            }
            else
            {
                data.lastWorldScrollValue[index].id = worldId;
                data.lastWorldScrollValue[index].positionX = positionX;
                data.lastWorldScrollValue[index].positionY = positionY;
            }

            SetStrageData(data);
        }

        /// <summary>
        /// 最後のワールドのスクロール量を取得
        /// </summary>
        public static Vector2 GetLastWorldScrollValue(int worldId) 
        {
            var data = GetStarageData();

            var index = GetLastWorldScrollValueIndex(worldId);
            if (index == -1)
            {
                // A world with no saved position returns (-5000, -5000) rather than a zero vector.
                return new Vector2 (-5000, -5000);
            }

            var item = data.lastWorldScrollValue[index];
            var scrollValue = new Vector2(item.positionX, item.positionY);
            return scrollValue;
        }

        static int GetLastWorldScrollValueIndex (int worldId)
        {
            var data = GetStarageData().lastWorldScrollValue;
            if (data == null || data.Count == 0)
            {
                return -1;
            }

            // Same lookup as the difficulty index helpers: -1 for an empty list or a world never
            // saved.
            var index = data.FindIndex (item => item.id == worldId);

            return index;
        }
        #endregion

        /*----------------------------------------------------------------*/

        #region NewOpenSubQuestCluster

        /// <summary>
        /// 開放された新規サブクエストクラスターを登録する
        /// </summary>
        public static void SetNewOpenSubQuestCluster( int value ) 
        {
            var data = GetStarageData();

            // Unique by cluster id, like SetNewOpenChapter, and new entries start with both flags
            // false.
            for (int i = 0 ; i < data.newOpenSubQuestCluster.Count ; i++)
            {
                var item = data.newOpenSubQuestCluster[i];

                if ( item.id == value ) 
                {
                    return ;
                }
            }

            var opnedData = new NewOpenData();
            opnedData.id = value;
            opnedData.dispPopup = false;
            opnedData.dispAnim = false;
            data.newOpenSubQuestCluster.Add( opnedData );

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規サブクエストクラスターIDリストを返す
        /// </summary>
        public static List<NewOpenData> GetNewOpenSubQuestCluster() 
        {
            // WorldTop shows the sub quest badge whenever this list is non-empty.
            return GetStarageData().newOpenSubQuestCluster;
        }

        /// <summary>
        /// 開放された新規サブクエストクラスターIDを消去する
        /// </summary>
        public static void RemoveNewOpenSubQuestCluster( int value, bool dispPopup = false, bool dispAnim = false) 
        {
            var data = GetStarageData();

            // Same move-to-end behaviour as RemoveNewOpenChapter. An entry disappears only when
            // dispAnim is true, so a call with dispAnim false keeps the sub quest badge lit.
            for (int i = 0 ; i < data.newOpenSubQuestCluster.Count ; i++)
            {
                var item = data.newOpenSubQuestCluster[i];

                if ( item.id == value) 
                {
                    data.newOpenSubQuestCluster.Remove( item );

                    if (dispAnim == false)
                    {
                        item.dispPopup = dispPopup;
                        data.newOpenSubQuestCluster.Add( item );
                    }
                }
            }

            SetStrageData(data);
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region LastSelectedSubQuestDifficulty

        /// <summary>
        /// 最後に選択したサブクエスト難易度をセットする
        /// </summary>
        public static void SetLastSelectedSubQuestDifficulty( 
            int clusterId, int difficulty) 
        {
            var data = GetStarageData();

            // Per-cluster counterpart of the story quest difficulty upsert, read through its own
            // index helper.
            var index = GetLastSelectedSubQuestDifficultyIndex(clusterId);
            if (index == -1)
            {
                var diffData = new DifficulyData();
                diffData.id = clusterId;
                diffData.difficulty = difficulty;
                data.lastSelectedSubQuestDifficulty.Add (diffData);
            }
            else
            {
                data.lastSelectedSubQuestDifficulty[index].id = clusterId;
                data.lastSelectedSubQuestDifficulty[index].difficulty = difficulty;
            }

            SetStrageData(data);
        }

        /// <summary>
        /// 最後に選択したサブクエスト難易度を取得
        /// </summary>
        public static int GetLastSelectedSubQuestDifficulty(int clusterId) 
        {
            var data = GetStarageData();

            var index = GetLastSelectedSubQuestDifficultyIndex(clusterId);
            if (index == -1)
            {
                // Clusters never saved report difficulty 1.
                return 1;
            }

            return data.lastSelectedSubQuestDifficulty[index].difficulty;
        }

        static int GetLastSelectedSubQuestDifficultyIndex (int clusterId)
        {
            var data = GetStarageData().lastSelectedSubQuestDifficulty;
            if (data == null || data.Count == 0)
            {
                return -1;
            }

            var index = data.FindIndex (item => item.id == clusterId);

            return index;
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region NewOpenSubQuestDifficulty

        /// <summary>
        /// 開放された新規サブクエスト難易度を登録する
        /// </summary>
        public static void SetNewOpenSubQuestDifficulty( 
            int clusterId, int difficulty) 
        {
            var data = GetStarageData();

            // Unique by the pair of cluster id and difficulty, so a cluster can have several new
            // difficulties at once.
            for (int i = 0 ; i < data.newOpenSubQuestDifficulty.Count ; i++)
            {
                var item = data.newOpenSubQuestDifficulty[i];

                if ( item.id == clusterId &&
                    item.difficulty == difficulty) 
                {
                    return ;
                }
            }

            var opnedData = new DifficulyData();
            opnedData.id = clusterId;
            opnedData.difficulty = difficulty;
            data.newOpenSubQuestDifficulty.Add( opnedData );

            SetStrageData(data);
        }

        /// <summary>
        /// 開放された新規サブクエスト難易度リストを返す
        /// </summary>
        public static List<DifficulyData> GetNewOpenSubQuestDifficulty() 
        {
            return GetStarageData().newOpenSubQuestDifficulty;
        }

        /// <summary>
        /// 開放された新規サブクエスト難易度を消去する
        /// </summary>
        public static void RemoveNewOpenSubQuestDifficulty( 
            int clusterId, int difficulty) 
        {
            var data = GetStarageData();

            // As with story quests, at most one entry matches the pair.
            for (int i = 0 ; i < data.newOpenSubQuestDifficulty.Count ; i++)
            {
                var item = data.newOpenSubQuestDifficulty[i];

                if ( item.id == clusterId &&
                    item.difficulty == difficulty) 
                {
                    data.newOpenSubQuestDifficulty.Remove( item );
                }
            }

            SetStrageData(data);
        }
        #endregion
        
        /*----------------------------------------------------------------*/

        #region private

        private static void SetStrageData( WorldStrageData data ) 
        {
            // JsonUtility writes only instance fields, so the static key is not part of the stored
            // text.
            var str = UnityEngine.JsonUtility.ToJson(data);
            SettingOnStrage.instance.SetValue( key, str);
        }
        
        private static WorldStrageData GetStarageData() 
        {
            // Null or empty stored text yields a default instance, so readers see 0 ids and empty
            // lists rather than an error.
            var str = SettingOnStrage.instance.GetValue(key);
            if (str == null || str == string.Empty)
            {
                return new WorldStrageData();
            }

            return UnityEngine.JsonUtility.FromJson<WorldStrageData>( str);
        }

        #endregion
 
        /*----------------------------------------------------------------*/

        [System.Serializable]
        public class DifficulyData 
        {
            public int id;
            public int difficulty;
        }

        [System.Serializable]
        public class NewOpenData 
        {
            public int id;
            /// <summary>
            /// dispPopup is set only through RemoveNewOpen*. Nothing here sets dispAnim, so it
            /// stays false on every entry created in this class.
            /// </summary>
            public bool dispPopup;
            public bool dispAnim;
        }

        [System.Serializable]
        public class ScrollValueData 
        {
            public int id;
            public float positionX;
            public float positionY;
        }

    }
}
