/*
 * Builds the chapter map for one area and plays its animations. Setup loads the area record and
 * that area's chapter records from ServerDataPool, creates the map prefab and one icon per chapter
 * under their anchors, and stores a callback that receives a clicked chapter id. ZoomIn and
 * ZoomOut move and scale the shared zoom object toward one chapter and show or hide icon parts.
 * NewOpen plays pending difficulty popups, then road and release animations for newly opened
 * chapters, removing each stored entry as it goes. NewOpenFlow and the zoom coroutines depend on
 * nowAreaId and the icons that Setup creates, so Setup must run first.
 */
using Norberex.BaseSystem.AB;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.Game.World.ChapterSelect
{
    /// <summary>
    /// チャプター選択
    /// </summary>
    public class Menu_ChapterSelect : MonoBehaviour
    {
        #region インスペクター変数参照

        /// <summary>
        /// The zoom coroutines scale and offset this object's RectTransform. ResetChapterSelect
        /// puts it back to scale 1 and position 0.
        /// </summary>
        [SerializeField]
        private GameObject m_zoomObj;
        [SerializeField]
        private Transform m_mapAnchor;
        [SerializeField]
        private Transform m_iconAnchor;

        [SerializeField]
        private Menu_CrownInfo m_crownInfo;

        #endregion

        #region メンバ変数

        /// <summary>
        /// Map instance created by SetupMap and destroyed by ResetChapterSelect.
        /// </summary>
        private GameObject m_mapObj;
        /// <summary>
        /// Icon instances in creation order. RoadAnim, ReleaseAnim and SetActiveIconParts search it
        /// by each part's chapterId.
        /// </summary>
        private List<GameObject> m_iconObj;

        /// <summary>
        /// OnClickChapterIcon calls this with the chapter id only when the chapter is neither
        /// waiting for an update nor locked.
        /// </summary>
        private Action<int> m_chapterIdCB;

        // マップID
        public int nowAreaId { get; private set; }


        #endregion

        #region publicメソッド

        /// <summary>
        /// セットアップ
        /// </summary>
        public void Setup( int areaId
                         , Action<int> chapterIdCB )
        {
            // NewOpenFlow reads this later to choose which stored new-open chapters belong to the
            // shown area.
            nowAreaId = areaId;
            m_chapterIdCB = chapterIdCB;

            var sPool = ServerDataPool.Instance;

            // The area is looked up by its id as a string, and the chapters by their "area_id"
            // column, so every icon belongs to this area.
            AreaMasterData areaData = sPool.GetList(ServerDataPool.eDataType.AreaMasterData).Search(areaId.ToString()) as AreaMasterData;
            ChapterMasterData[] chapterDatas = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaId) as ChapterMasterData[];

            // Both are replaced here without destroying objects from an earlier Setup;
            // ResetChapterSelect is what destroys them.
            m_mapObj = null;
            m_iconObj = new List<GameObject>();

            SetupMap( areaData );
            SetupIcon( chapterDatas );
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void ResetChapterSelect()
        {
            // -1 marks that no area is loaded.
            nowAreaId = -1;

            if( m_mapObj != null )
            {
                DestroyImmediate( m_mapObj );
            }

            if( m_iconObj != null )
            {
                for( int i = 0; i < m_iconObj.Count; i++ )
                {
                    DestroyImmediate( m_iconObj[i] );
                }
            }

            // These are the same values ZoomOut ends on, so a reset during a zoom leaves the map
            // unzoomed.
            m_zoomObj.GetComponent<RectTransform>().localScale = new Vector3( 1f, 1f, 1f );
            m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3( 0f, 0f, 0f );
        }

        /// <summary>
        /// ズームイン
        /// </summary>
        public IEnumerator ZoomIn( int selectChapterId )
        {
            WorldMask.Instance.SetActive( true );

            // Icon parts are switched off before zooming in; ZoomOut switches them back on at its
            // start.
            SetActiveIconParts( false, selectChapterId );

            var sPool = ServerDataPool.Instance;
            var chapterData = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(selectChapterId.ToString()) as ChapterMasterData;

            // time rises by 0.08 each frame (0, 0.08, … 0.96, 1.04). Lerp clamps t to 1, so the
            // last frame sets the exact end values before the loop breaks.
            float time = 0f;
            while( true )
            {
                float scale = Mathf.Lerp( 1f, 1.2f, time );
                m_zoomObj.GetComponent<RectTransform>().localScale = new Vector3( scale, scale, scale );

                // The end offset is (10 - pos_x) * 1.2 and (250 - pos_y) * 1.2. For example, pos_x
                // 110 and pos_y 50 give a target of (-120, 240).
                float posX = Mathf.Lerp( 0f, (10f - chapterData.pos_x) * 1.2f, time );
                float posY = Mathf.Lerp( 0f, (250f - chapterData.pos_y) * 1.2f, time );
                m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3( posX, posY, 0f );

                if( time >= 1f ) break;

                time += 0.08f;
                yield return null;
            }

            WorldMask.Instance.SetActive( false );
        }

        /// <summary>
        /// ズームアウト
        /// </summary>
        public IEnumerator ZoomOut( int selectChapterId )
        {
            WorldMask.Instance.SetActive( true );

            SetActiveIconParts( true, selectChapterId );

            var sPool = ServerDataPool.Instance;
            var chapterData = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).Search(selectChapterId.ToString()) as ChapterMasterData;

            float time = 0f;
            while( true )
            {
                // This runs ZoomIn's values in reverse, with a step of 0.1, so it finishes in
                // fewer frames.
                float scale = Mathf.Lerp( 1.2f, 1f, time );
                m_zoomObj.GetComponent<RectTransform>().localScale = new Vector3( scale, scale, scale );

                float posX = Mathf.Lerp( (10f - chapterData.pos_x) * 1.2f, 0f, time );
                float posY = Mathf.Lerp( (250f - chapterData.pos_y) * 1.2f, 0f, time );
                m_zoomObj.GetComponent<RectTransform>().anchoredPosition = new Vector3( posX, posY, 0f );

                if( time >= 1f ) break;

                time += 0.1f;
                yield return null;
            }

            WorldMask.Instance.SetActive( false );
        }

        #endregion

        #region privateメソッド

        #region 新規オープン

        /// <summary>
        /// 新規オープン
        /// </summary>
        public IEnumerator NewOpen()
        {
            WorldMask.Instance.SetActive( true );

            // Difficulty popups play before the chapter animations, and the mask stays active
            // across both.
            yield return NewOpenDifficultyFlow();
            yield return NewOpenFlow();

            WorldMask.Instance.SetActive( false );
        }

        /// <summary>
        /// 新規オープン演出
        /// </summary>
        private IEnumerator NewOpenDifficultyFlow()
        {
            // Each entry is removed from storage as soon as its popup is set up, and the loop then
            // waits until the popup object closes before showing the next.
            List<WorldStrageData.DifficulyData> strageData = WorldStrageData.GetNewOpenStoryQuestDifficulty();
            if( strageData == null
                || strageData.Count == 0 )
            {
                yield break;
            }

            // Wait one second before the first popup.
            yield return new WaitForSeconds( 1f );

            for( int i = 0; i < strageData.Count; i++ )
            {
                WorldPopup.Instance.Setup_StoryQuestDifficulty( strageData[i].id, (QuestDetailMasterData.eDifficulty)strageData[i].difficulty, null );
                WorldStrageData.RemoveNewOpenStoryQuestDifficulty( strageData[i].id, strageData[i].difficulty );
                while( WorldPopup.Instance.gameObject.GetActive() )
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// 新規オープン演出
        /// </summary>
        public IEnumerator NewOpenFlow()
        {
            // Only stored entries whose id matches a chapter of the current area are processed, in
            // chapter master order.
            WorldStrageData.NewOpenData[] newOpenData = GetNewOpenData( nowAreaId );
            if( newOpenData == null
                || newOpenData.Length == 0 )
            {
                yield break;
            }

            var sPool = ServerDataPool.Instance;
            ChapterMasterData[] chapterDatas = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", nowAreaId) as ChapterMasterData[];

            foreach( WorldStrageData.NewOpenData dat in newOpenData )
            {
                // Entries without their popup shown yet get the road animation, then the
                // first-time tutorial tip, and the flow waits until that tip closes.
                if( dat.dispPopup == false )
                {
                    yield return RoadAnim( dat.id );

                    TutorialManager.Instance.StartFirstTutorial( TutorialManager.eTips.QUEST_RELEASE, null, null );
                    while( TutorialTipsManager.Instance.isOpen )
                    {
                        yield return null;
                    }
                }

                var data = ChapterMasterData.GetWithId( dat.id );
                // An update-waiting chapter has required_crown -1, which would always pass the
                // crown check. IsUpdateWait excludes it, so it never plays the release animation.
                bool isRelease = IsRelease( data ) && !IsUpdateWait( dat.id );
                if( isRelease )
                {
                    yield return ReleaseAnim( dat.id );

                    WorldPopup.Instance.Setup_Chapter( dat.id, null );
                    while( WorldPopup.Instance.gameObject.GetActive() )
                    {
                        yield return null;
                    }
                }

                // The entry is removed whether or not it was released; isRelease tells storage
                // which case applied.
                WorldStrageData.RemoveNewOpenChapter( dat.id, true, isRelease );
            }
        }

        /// <summary>
        /// 新規オープン情報取得
        /// </summary>
        public int[] GetNewOpenIds( int areaID )
        {
            // Returns null when nothing is stored at all, but an empty array when stored entries
            // match no chapter of the area.
            List<WorldStrageData.NewOpenData> newOpenDatas = WorldStrageData.GetNewOpenChapter();
            if( newOpenDatas == null
                || newOpenDatas.Count == 0 )
            {
                return null;
            }

            List<int> addDatas = new List<int>();

            var sPool = ServerDataPool.Instance;
            ChapterMasterData[] chapterData = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaID) as ChapterMasterData[];
            foreach( ChapterMasterData chapter in chapterData )
            {
                // Only entries whose popup has not been shown are counted. If several entries
                // share an id, each is added, so ids can repeat.
                int[] dat = newOpenDatas.Where( item => item.id == chapter.id
                                                        && item.dispPopup == false )
                                        .Select( item => item.id ).ToArray();
                if( dat == null
                    || dat.Length == 0 )
                {
                    continue;
                }

                addDatas.AddRange( dat );
            }

            return addDatas.ToArray();
        }

        /// <summary>
        /// 新規オープン情報取得
        /// </summary>
        public WorldStrageData.NewOpenData[] GetNewOpenData( int areaID )
        {
            // Same filtering as GetNewOpenIds, but it keeps every entry for the area regardless of
            // dispPopup and returns the whole entries.
            List<WorldStrageData.NewOpenData> newOpenDatas = WorldStrageData.GetNewOpenChapter();
            if( newOpenDatas == null
                || newOpenDatas.Count == 0 )
            {
                return null;
            }

            List<WorldStrageData.NewOpenData> addDatas = new List<WorldStrageData.NewOpenData>();

            var sPool = ServerDataPool.Instance;
            ChapterMasterData[] chapterData = sPool.GetList(ServerDataPool.eDataType.ChapterMasterData).SearchAll("area_id", areaID) as ChapterMasterData[];
            foreach( ChapterMasterData chapter in chapterData )
            {
                WorldStrageData.NewOpenData[] dat = newOpenDatas.Where( item => item.id == chapter.id )
                                                                .ToArray();
                if( dat == null
                    || dat.Length == 0 )
                {
                    continue;
                }

                addDatas.AddRange( dat );
            }

            return addDatas.ToArray();
        }

        /// <summary>
        /// 道演出
        /// </summary>
        private IEnumerator RoadAnim( int id )
        {
            // Plays the road animation in turn on every icon with this chapter id; with no match
            // it finishes at once.
            for( int i = 0; i < m_iconObj.Count; i++ )
            {
                MenuParts_ChapterSelect parts = m_iconObj[i].GetComponent<MenuParts_ChapterSelect>();

                if( id != parts.chapterId )
                {
                    continue;
                }

                yield return parts.SetRoad();
            }
        }

        /// <summary>
        /// リリース演出
        /// </summary>
        private IEnumerator ReleaseAnim( int id )
        {
            // Plays the release animation in turn on every icon with this chapter id; with no
            // match it finishes at once.
            for( int i = 0; i < m_iconObj.Count; i++ )
            {
                MenuParts_ChapterSelect parts = m_iconObj[i].GetComponent<MenuParts_ChapterSelect>();

                if( id != parts.chapterId )
                {
                    continue;
                }

                yield return parts.PlayReleaseAnim();
            }
        }

        #endregion

        /// <summary>
        /// アイコン演出 アクティブ設定
        /// </summary>
        private void SetActiveIconParts( bool isActive, int selectChapterId )
        {
            // Does nothing if Setup has never created the list.
            if( m_iconObj == null ) return;

            for( int i = 0; i < m_iconObj.Count; ++i )
            {
                var parts = m_iconObj[i].GetComponent<MenuParts_ChapterSelect>();
                // Each part receives the selected id so it can treat the chosen chapter
                // differently from the rest.
                parts.SetActiveParts( isActive, selectChapterId );
            }
        }


        #region マップ

        /// <summary>
        /// マップセットアップ
        /// </summary>
        private void SetupMap( AreaMasterData data )
        {
            AssetManager manager = AssetManager.Instance;
            // The asset key is built from the area id; for example, area 3 gives
            // "singleassets/area_map_3".
            GameObject obj = manager.GetAsset("singleassets/area_map_" + data.id, typeof(GameObject)) as GameObject;

            m_mapObj = Instantiate<GameObject>( obj );
            UGUIUtil.BindTransform( m_mapAnchor, m_mapObj.transform );
        }
        #endregion

        #region アイコン

        /// <summary>
        /// アイコンセットアップ
        /// </summary>
        private void SetupIcon( ChapterMasterData[] datas )
        {
            AssetManager manager = AssetManager.Instance;
            for( int i = 0; i < datas.Length; i++ )
            {
                // Null chapter entries get no icon, but their index still counts in IsNext.
                if( datas[i] == null )
                {
                    continue;
                }

                GameObject iconObj = manager.GetAsset( "singleassets/chapter_icon_" + datas[i].id, typeof(GameObject) ) as GameObject;
                if( iconObj == null )
                {
                    // When no chapter-specific icon prefab exists, a fixed default icon asset is
                    // used instead.
                    iconObj = manager.GetAsset( "singleassets/chapter_icon_" + 10011, typeof( GameObject ) ) as GameObject;
                }

                GameObject obj = Instantiate<GameObject>( iconObj );

                UGUIUtil.BindTransform( m_iconAnchor, obj.transform );

                MenuParts_ChapterSelect parts = obj.GetComponent<MenuParts_ChapterSelect>();

                // The lock, next and update-wait states are worked out once, when the icon is
                // created; clicks recheck only lock and update-wait.
                bool isLock = IsLock( datas[i].id );
                bool isNext = IsNext( i, datas.Length, datas[i].id );
                bool isUpdate = IsUpdateWait( datas[i].id );

                parts.Setup( datas[i], isLock, isNext, isUpdate, OnClickChapterIcon );

                m_iconObj.Add( obj );
            }

            // オーダーの小さい物から描写する
            foreach( GameObject tgt in m_iconObj )
            {
                MenuParts_ChapterSelect parts = tgt.GetComponent<MenuParts_ChapterSelect>();
                tgt.transform.SetSiblingIndex( parts.order );
            }
        }

        /// <summary>
        /// チャプターアイコンクリック
        /// </summary>
        private void OnClickChapterIcon( int id )
        {
            bool isUpdate = IsUpdateWait( id );
            bool isLock = IsLock( id );

            // Update-wait is checked first, so a chapter that is both waiting and locked shows the
            // update popup.
            if( isUpdate )
            {
                // クエストアップデート
                WorldPopup.Instance.Setup_QuestUpdate( id, WorldPopup.eUpdateWait.Chapter );
                return;
            }
            else if( isLock )
            {
                // クラウン不足
                m_crownInfo.Setup();
                return;
            }

            m_chapterIdCB( id );
        }

        /// <summary>
        /// ロックされているか
        /// </summary>
        private bool IsLock( int chapterId )
        {
            // A chapter counts as locked while it still has a pending new-open entry, whatever its
            // crown count. NewOpenFlow removes the entry after its animations.
            List<WorldStrageData.NewOpenData> newOpenDatas = WorldStrageData.GetNewOpenChapter();
            if( newOpenDatas == null
                || newOpenDatas.Count == 0 )
            {
                return false;
            }

            foreach( WorldStrageData.NewOpenData dat in newOpenDatas )
            {
                if( dat.id == chapterId )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ネクストか
        /// </summary>
        private bool IsNext( int index, int dataLength, int chapterId )
        {
            // True only for the last chapter of a list of two or more whose normal quests are not
            // all cleared. With 3 chapters, index 2, and 3 of 5 quests cleared, it returns true; a
            // single chapter is both first and last, so it returns false.
            bool isMinIndex = index == 0;
            bool isMaxIndex = index == (dataLength - 1);
            bool isAllClear = IsAllClear( chapterId );

            return (isMinIndex == false && isMaxIndex) && (isAllClear == false);
        }

        /// <summary>
        /// アップデート待機か
        /// </summary>
        private bool IsUpdateWait( int chapterId )
        {
            // A required_crown of -1 marks a chapter that waits for a content update.
            var masterData = ChapterMasterData.GetWithId(chapterId);
            return (masterData.required_crown == -1);
        }

        /// <summary>
        /// リリース済みか
        /// </summary>
        private bool IsRelease( ChapterMasterData data )
        {
            // The player's crown count is the number of cleared missions. For example, a
            // requirement of 10 with 12 cleared returns true.
            int crown = UserQuestMissionData.GetAllClearMissionLength();
            return (data.required_crown <= crown);
        }


        /// <summary>
        /// 全クリア判定
        /// </summary>
        private bool IsAllClear( int chapterId )
        {
            // A chapter with no normal quests gives 0 == 0, so it counts as all clear.
            int allLength = AllNormalQuestLength( chapterId );
            int clearLength = ClearNormalQuestLength( chapterId );

            return (allLength == clearLength);
        }

        /// <summary>
        /// 全ての通常クエスト数
        /// </summary>
        private int AllNormalQuestLength( int chapterId )
        {
            return ChapterMasterAllData.GetAllQuestLengthWithDifficulty( QuestDetailMasterData.eDifficulty.Normal, chapterId );
        }

        /// <summary>
        /// クリアしている通常クエスト数
        /// </summary>
        private int ClearNormalQuestLength( int chapterId )
        {
            return UserQuestDetailData.GetChapterClearQuestLengthWithDifficulty( QuestDetailMasterData.eDifficulty.Normal, chapterId );
        }

        #endregion

        #endregion
    }
}
