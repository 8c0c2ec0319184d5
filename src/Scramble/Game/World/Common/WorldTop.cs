/*
 * Drives the header area of the world screen. It routes button callbacks to the sub quest, event
 * quest and back buttons and toggles their enabled state. It also shows badges from saved new-open
 * data and home badge flags, sets the crown count from cleared missions, and picks the title text
 * by navigation state. Titles for world, area, chapter and cluster pages come from master data
 * looked up by the id the caller passes. The two list states use serialized fixed strings instead.
 * The component holds no state beyond its serialized references.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Norberex.BaseSystem.Scene;

namespace Scramble.Game.World.Common
{
    public class WorldTop : MonoBehaviour
    {
        [SerializeField] GameObject m_crownObj;

        // サブクエストボタン
        [SerializeField] MenuParts_ButtonSwitch m_subQuestBtn;

        // イベントクエストボタン
        [SerializeField] MenuParts_ButtonSwitch m_eventQuestBtn;

        // 戻るボタン
        [SerializeField] MenuParts_ButtonSwitch m_backBtn;
        
        // サブクエスト選択可能バッジ
        [SerializeField] GameObject m_subQuestBadge;

        //イベントクエスト選択可能バッジ
        [SerializeField] GameObject m_eventQuestBadge;

        // タイトル
        [SerializeField] Text m_titleText;

        // ヘッダーオブジェクト
        [SerializeField] GameObject m_headerObj;

        [SerializeField] Text m_crownText;

        /// <summary>
        /// Serialized defaults; a value set on the component in the scene replaces them.
        /// </summary>
        [SerializeField] string m_subQuestStr = "サブクエスト選択";

        [SerializeField] string m_eventQuestStr = "イベントクエスト選択";

        /// <summary>
        /// Write-only; SetTitleText uses it to hide the header on the single-page states.
        /// </summary>
        bool headerActive {
            set {
                m_headerObj.SetActive(value);
            }
        }

     /*----------------------------------------------*/
        // buttons
        /*----------------------------------------------*/
        public void SetBackCallback (System.Action callback)
        {
            SetBtnCallback (m_backBtn, callback);
        }

        public void SetSubQuestCallback(System.Action callback)
        {
            SetBtnCallback (m_subQuestBtn, callback);
        }

        public void SetEventQuestCallback(System.Action callback)
        {
            SetBtnCallback (m_eventQuestBtn, callback);
        }

        // ボタン切り替え
        public void SetActiveSubQuestBtn(bool isActive)
        {
            m_subQuestBtn.SwitchButton(isActive);
        }

        // ボタン切り替え
        public void SetActiveEventQuestBtn(bool isActive)
        {
            m_eventQuestBtn.SwitchButton(isActive);
        }
        
        void SetBtnCallback (MenuParts_ButtonSwitch btn, System.Action callback)
        {
            // A null callback clears the listener rather than registering a wrapper, which would
            // throw on click when invoking a null delegate.
            if (callback == null) 
            {
                btn.SetOnListener (null);
            }
            else 
            {
                btn.SetOnListener( ()=>{callback();});
            }
        }

        public void SetSubQuestBadge(bool isForceDeactive = false)
        {
            if (isForceDeactive) {
                m_subQuestBadge.SetActive(false);
                return;
            }

            // Reads storage on every call. Any entry shows the badge, including entries kept by a
            // removal with dispAnim false.
            var subquestData = WorldStrageData.GetNewOpenSubQuestCluster();
            m_subQuestBadge.SetActive( subquestData != null && subquestData.Count != 0);
        }

        public void SetEventQuestBadge (bool isForceDeactive = false)
        {
            if (isForceDeactive) {
                m_eventQuestBadge.SetActive (false);
                return;
            }

            m_eventQuestBadge.SetActive (HomeBadgeFlagsData.is_event_quest_batch_flag);
        }

        /*----------------------------------------------*/
        // title
        /*----------------------------------------------*/
        public void SetTitleText(SceneRoot_WorldTop.eState state, int id)
        {
            // A state outside these cases leaves the title empty and the header visibility
            // unchanged.
            var str = string.Empty;

            switch(state)
            {
                case SceneRoot_WorldTop.eState.AreaSelect:
                    // The id means something different in each state. It is a world id here, an
                    // area id for chapter select, a chapter id for story quest select, and a
                    // cluster id for the page states. The list states ignore it.
                    str = GetWorldStr( id );
                    headerActive = true;
                    break;
                case SceneRoot_WorldTop.eState.ChapterSelect:
                    str = GetAreaStr( id );
                    headerActive = true;
                    break;
                case SceneRoot_WorldTop.eState.StoryQuestSelect:
                    str = GetChapterStr( id );
                    headerActive = true;
                    break;
                case SceneRoot_WorldTop.eState.SubQuestSelect:
                    str = m_subQuestStr;
                    headerActive = true;
                    break;
                case SceneRoot_WorldTop.eState.SubQuestPage:
                    str = GetSubQuestStr( id );
                    headerActive = false;
                    break;
                case SceneRoot_WorldTop.eState.EventQuestSelect:
                    str = m_eventQuestStr;
                    headerActive = true;
                    break;
                case SceneRoot_WorldTop.eState.EventQuestPage:
                    str = GetEventQuestStr( id );
                    headerActive = false;
                    break;
            }

            // Toggling the object off and on around the assignment makes Unity run its disable and
            // enable callbacks again with the new text.
            m_titleText.gameObject.SetActive( false);
            m_titleText.text = str;
            m_titleText.gameObject.SetActive( true);
        }

        string GetWorldStr( int worldId) 
        {
            var worldMasterData = WorldMasterData.GetWithId( worldId);
            return worldMasterData.name;
        }

        string GetAreaStr( int areaId) 
        {
            var areaMasterData = AreaMasterData.GetWithId( areaId);
            return areaMasterData.name;
        }

        /*----------------------------------------------*/

        // チャプター文字列取得
        string GetChapterStr( int chapterId)
        {
            var chapterMasterData = ChapterMasterData.GetWithId( chapterId);
            return chapterMasterData.name;
        }

        // サブクエスト文字列取得
        string GetSubQuestStr( int clusterId)
        {
            var clusterData = SubQuestClusterData.GetWithId( clusterId);
            return clusterData.name;
        }

        // イベントクエスト文字列取得
        string GetEventQuestStr( int clusterId)
        {
            var clusterData = EventQuestClusterData.GetWithId( clusterId);
            return clusterData.name;
        }

        public void SetCrownText () {
            // The crown shows the total count of cleared quest missions.
            var missionCount = UserQuestMissionData.GetAllClearMissionLength();
            m_crownText.text = missionCount.ToString();
        }

        public void SetActiveCrown (bool isActive) {
            m_crownObj.SetActive (isActive);
        }
    }
}
