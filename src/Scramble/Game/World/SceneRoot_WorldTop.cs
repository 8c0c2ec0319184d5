/*
 * Drives the world-map quest menus as a coroutine state machine: GameFlow fetches quest data
 * unless returning from a result, takes the first world, then keeps running the handler that
 * m_stateFuncs maps to m_state until a handler sets MAX. Each handler shows its menu and polls
 * every frame until a menu callback writes a selection id or SetState changes m_state. It then
 * hides whatever the next state does not reuse. Selections live in shared m_select* fields, filled
 * from the scene arguments and cleared by ResetSelectId as the player moves up the hierarchy. Skip
 * states replay the area, chapter and list handlers nested, with m_state already set elsewhere, so
 * those calls build menus without waiting for input. Choosing a quest packs the selections into a
 * dictionary and changes to the SortieReady scene; backing out of the area map returns to Home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;

using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.Sound;

using Scramble.Game.Master;
using Scramble.Game.World.Common;
using Scramble.Game.World.StoryQuest;
using Scramble.Game.World.AreaSelect;
using Scramble.Game.World.ChapterSelect;
using Scramble.Game.World.SubQuest;
using Scramble.Game.World.EventQuest;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Device;
using Scramble.Game.Home;

namespace Scramble.Game.World
{
    public class SceneRoot_WorldTop : Norberex.BaseSystem.Scene.AbstractSceneRoot
    {
        /// <summary>
        /// States of the flow; each value below MAX is an index into m_stateFuncs and needs its own
        /// entry in SetStateFuncs.
        /// </summary>
        public enum eState
        {
            BackHome = 0,
            WorldSelect,
            AreaSelect,
            ChapterSelect,
            StoryQuestSelect,
            SubQuestSelect,
            SubQuestPage,
            EventQuestSelect,
            EventQuestPage,
            SkipChapterSelect,
            SkipStoryQuest,
            SkipSubQuestSelect,
            SkipSubQuestPage,
            SkipEventQuestSelect,
            SkipEventQuestPage,

            /// <summary>
            /// Serves as the array length in SetStateFuncs and as the terminal state that stops
            /// GameFlow; it has no handler, so it must stay last.
            /// </summary>
            MAX,
        }

        /// <summary>
        /// Marks an id as not selected; the polling loops advance only once a menu callback
        /// replaces it with a real id.
        /// </summary>
        private const int DEFAULT_NO = -1;

        // 中身
        [SerializeField]
        private      Common.WorldTop                        m_worldTop = null;
        [SerializeField]
        private      AreaSelect.Menu_AreaSelect             m_menuArea    = null;
        [SerializeField]
        private      ChapterSelect.Menu_ChapterSelect       m_menuChapter = null;
        [SerializeField]
        private      StoryQuest.Menu_StoryQuest             m_menuStoryQuest   = null;
        [SerializeField]
        private      SubQuest.Menu_SubQuest                 m_menuSubQuest     = null;
        [SerializeField]
        private      SubQuest.Menu_SubQuestPage             m_menuSubQuestPage = null;
        [SerializeField]
        private      EventQuest.Menu_EventQuest             m_menuEventQuest   = null;
        [SerializeField]
        private      EventQuest.Menu_EventQuestPage         m_menuEventQuestPage = null;

        // worldメニューに使用する変数関係
        private      int                                    m_selectWorldId = DEFAULT_NO;
        /// <summary>
        /// Selection ids shared across states: menu callbacks write them, the polling loops read
        /// them, ResetSelectId clears the levels below the one being entered, and
        /// CommonDeckDictionary passes the world, area, chapter and story quest ids on to the next
        /// scene.
        /// </summary>
        private      int                                    m_selectAreaId = DEFAULT_NO;
        private      int                                    m_selectChapterId = DEFAULT_NO;
        private      int                                    m_selectStoryQuestId = DEFAULT_NO;
        private      int                                    m_selectStoryQuestDetailId = DEFAULT_NO;
        private      int                                    m_selectSubQuestClusterId = DEFAULT_NO;
        private      int                                    m_selectSubQuestId = DEFAULT_NO;
        private      int                                    m_selectEventQuestClusterId = DEFAULT_NO;
        private      int                                    m_selectEventQuestId = DEFAULT_NO;
        /// <summary>
        /// Event point taken from the scene arguments; State_EventQuestPage hands it to the page
        /// menu once and then resets it to DEFAULT_NO.
        /// </summary>
        private      int                                    m_eventPoint = DEFAULT_NO;
        /// <summary>
        /// Chapter the story quest menu was last built for; State_StoryQuestSelect rebuilds the
        /// menu only when the selected chapter differs, and setting this to DEFAULT_NO forces a
        /// rebuild.
        /// </summary>
        private      int                                    m_storyQuestChapterId = DEFAULT_NO;

        /// <summary>
        /// State before the last real change; the zoom-out animations, the event quest API call and
        /// the event page's cluster check all depend on it, which is why SetState leaves it alone
        /// on repeated calls.
        /// </summary>
        private      eState                                 m_prevState = eState.BackHome;
        private      eState                                 m_state = eState.BackHome;
        /// <summary>
        /// Handler coroutines indexed by (int)eState, filled by SetStateFuncs before GameFlow
        /// starts.
        /// </summary>
        private      Func<IEnumerator>[]                    m_stateFuncs = null;
        /// <summary>
        /// Set by GameFlow just before the state loop; DeactiveNowloading clears it the first time
        /// the state the player lands on calls it, so the loading screen is removed only once.
        /// </summary>
        private      bool                                   m_isSkip  = false;
        /// <summary>
        /// True until the loading screen is removed; OnClickBackBtn ignores the back button in the
        /// meantime.
        /// </summary>
        private      bool                                   m_loading = false;
        /// <summary>
        /// When true, GameFlow skips the quest API call and works with the data already in the
        /// server pool.
        /// </summary>
        private      bool                                   m_fromResult = false;

        /// <summary>
        /// Raw scene arguments, kept so GameFlow can read the shortCutTarget entry after OnSetArg
        /// has run.
        /// </summary>
        private      Dictionary<string, object>             m_sceneArg     = null;


        /// <summary>
        /// 初期化
        /// </summary>
        protected override void OnInit()
        {
            // ローディングフラグ初期化
            m_loading = true;

            Menu_Header.Instance.SetActive(true);
            Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE, true);
            Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.MAX);

            // 音読み込み
            SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
            // The home BGM is loaded and started here; CommonDeckDictionary stops it and unloads
            // the sound pool before leaving for the sortie scene.
            SoundResource bgmResource = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
            SoundSystem.instance.Play(bgmResource);

            // State用の関数を取得
            SetStateFuncs();

            // Header buttons route through the same state machine: back goes through
            // OnClickBackBtn's loading check and GetBackState, while the sub and event quest
            // buttons jump straight to their select states; the running handler's polling loop
            // notices the change on its next frame.
            m_worldTop.SetBackCallback(() =>
            {
                OnClickBackBtn();
            });
            m_worldTop.SetSubQuestCallback(() =>
            {
                SetState(eState.SubQuestSelect);
            });
            m_worldTop.SetEventQuestCallback(() =>
            {
                SetState(eState.EventQuestSelect);
            });

            // Badges start hidden and the sub and event quest select states turn theirs on.
            // GameFlow is started last so the callbacks and m_stateFuncs exist before the first
            // state runs.
            m_worldTop.SetSubQuestBadge(false);
            m_worldTop.SetEventQuestBadge(false);

            // ゲーム開始フロー
            StartCoroutine(GameFlow());
        }


        /// <summary>
        /// 終了処理
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator OnTerm()
        {
            DeviceKeyListener.instance.onClickReturn = null;

            // The loading menu is set up again as this scene terminates; during the scene it is
            // DeactiveNowloading that hides it.
            Menu_NowLoading.Instance.Setup_NowLoading();

            yield break;
        }


        protected override void OnSetArg(Dictionary<string, object> arg)
        {
            base.OnSetArg(arg);

            // The argument dictionary is kept even when null; GameFlow checks for null before
            // looking up the shortcut.
            m_sceneArg = arg;
            if (arg == null)
            {
                return;
            }

            // Each absent key falls back to DEFAULT_NO (or false for fromResult), and present
            // values are unboxed directly, so they must be boxed int or bool. The first four keys
            // match those that CommonDeckDictionary writes.
            m_selectWorldId = (int)GetValue(arg, "selectWorldNo", DEFAULT_NO);
            m_selectAreaId = (int)GetValue(arg, "selectAreaNo", DEFAULT_NO);
            m_selectChapterId = (int)GetValue(arg, "selectChapterNo", DEFAULT_NO);
            m_selectStoryQuestId = (int)GetValue(arg, "selectQuestNo", DEFAULT_NO);
            m_selectStoryQuestDetailId = (int)GetValue(arg, "selectQuestDetailNo", DEFAULT_NO);
            m_selectSubQuestClusterId = (int)GetValue(arg, "selectSubQuestClusterNo", DEFAULT_NO);
            m_selectSubQuestId = (int)GetValue(arg, "selectSubQuestNo", DEFAULT_NO);
            m_selectEventQuestClusterId = (int)GetValue(arg, "selectEventQuestClusterNo", DEFAULT_NO);
            m_selectEventQuestId = (int)GetValue(arg, "selectEventQuestNo", DEFAULT_NO);
            m_eventPoint = (int)GetValue(arg, "eventPoint", DEFAULT_NO);
            m_fromResult = (bool)GetValue(arg, "fromResult", false);
        }


        /// <summary>
        /// 戻るボタンが押された時の処理
        /// </summary>
        private void OnClickBackBtn()
        {
            // Back presses during loading are dropped; m_loading is cleared only by
            // DeactiveNowloading.
            if (m_loading)
            {
                return;
            }

            // Example: in StoryQuestSelect the back state is ChapterSelect; the story list's
            // polling loop sees the change and exits into its cleanup, and GameFlow then runs the
            // chapter handler.
            eState backState = GetBackState(m_state);
            if (backState != m_state)
            {
                SetState(backState);
            }
        }


        /// <summary>
        /// Returns the stored value, or the default when the key is absent; the caller unboxes the
        /// result.
        /// </summary>
        private object GetValue(Dictionary<string, object> dic, string key, object defaultValue = null)
        {
            if (!dic.ContainsKey(key))
            {
                return defaultValue;
            }

            return dic[key];
        }


        /// <summary>
        /// Main flow: loads data, picks the entry state, then runs state handlers one after another
        /// until one sets MAX. Each handler returns after m_state changes, and the loop then
        /// dispatches whatever state is current.
        /// </summary>
        private IEnumerator GameFlow()
        {
            ///////////////////////////
            //         API          //
            /////////////////////////
            if (!m_fromResult)
            {
                // Coming back from a result screen reuses the quest data already pooled instead of
                // requesting it again.
                yield return Apis.Api_GetQuest();
            }
            ServerDataPool sPool = ServerDataPool.Instance;
            // Only the first WorldMasterData entry is used; it becomes both the selected world and
            // the stored last world.
            WorldMasterData worldData = sPool.GetList(ServerDataPool.eDataType.WorldMasterData).GetAtIdx(0) as WorldMasterData;
            m_selectWorldId = worldData.id;
            WorldStrageData.SetLastSelectedWorld(worldData.id);
            m_worldTop.SetCrownText();
            // The default entry is SkipChapterSelect, which reopens the last area's chapter list
            // if one is stored; a recognised shortcut below overrides it, and an unknown shortcut
            // string leaves it in place.
            SetState(eState.SkipChapterSelect);


            // ショートカットの設定
            object shortcutTarget = string.Empty;
            if (m_sceneArg != null && m_sceneArg.TryGetValue("shortCutTarget", out shortcutTarget))
            {
                switch ((string)shortcutTarget)
                {
                    case "storyQuest":
                        SetState(eState.SkipStoryQuest);
                        break;
                    case "subQuestSelect":
                        SetState(eState.SkipSubQuestSelect);
                        break;
                    case "subQuest":
                        SetState(eState.SkipSubQuestPage);
                        break;
                    case "eventQuestSelect":
                        SetState(eState.SkipEventQuestSelect);
                        break;
                    case "eventQuest":
                        SetState(eState.SkipEventQuestPage);
                        break;
                }
            }

            // Armed only now, so that the DeactiveNowloading call of the first state the player
            // actually sees hides the loading screen.
            m_isSkip = true;

            while (true)
            {
                // MAX has no handler, so the check after each run must come before the next
                // lookup; for example, a quest pick sets MAX, the handler returns and the loop
                // breaks without reading past the array.
                yield return m_stateFuncs[(int)m_state]();
                if (m_state == eState.MAX)
                {
                    break;
                }
            }

            yield break;
        }


        private IEnumerator State_BackHome()
        {
            yield return null;

            // ページ終了・HOMEに戻る
            SceneChanger.Instance.Change("Home");
            // Setting MAX ends GameFlow's loop once the Home scene change is requested.
            SetState(eState.MAX);
        }


        /// <summary>
        /// Looks up the chosen quest detail and, through it, the quest and its reward, then opens
        /// SortieReady with them; all three lookups derive from m_selectStoryQuestDetailId.
        /// </summary>
        private void State_StoryQuestDeck()
        {
            QuestDetailMasterData questDetailData = QuestDetailMasterData.GetWithId(m_selectStoryQuestDetailId);
            QuestMasterData questData = QuestMasterData.GetWithId(questDetailData.quest_id);
            QuestRewardMasterData questReward = QuestRewardMasterData.GetWithId(questDetailData.quest_reward_id);
            int[] bonusCardId = questReward.campaign_card_ids;

            // Set before CommonDeckDictionary so that its selectQuestNo entry carries the detail's
            // parent quest id.
            m_selectStoryQuestId = questDetailData.quest_id;

            Dictionary<string, object> dic;
            // CommonDeckDictionary also stops the home BGM, so it may only be called when the
            // scene is about to change.
            CommonDeckDictionary(out dic);
            dic.Add("questId", m_selectStoryQuestId);
            dic.Add("questDetailId", m_selectStoryQuestDetailId);
            dic.Add("questData", questData);
            dic.Add("questDetailData", questDetailData);
            // The three deck methods differ in this value and in the data keys they add (questData
            // and questDetailData here).
            dic.Add("battleType", "storyQuest");
            dic.Add("bonus_card_ids", bonusCardId);

            SceneChanger.Instance.Change("SortieReady", dic);
        }


        /// <summary>
        /// Builds the sortie arguments for the chosen sub quest: its quest, detail and reward
        /// records, its static decks, and the level and rule overrides.
        /// </summary>
        private void State_SubQuestDeck()
        {
            SubQuestMasterData questData = SubQuestMasterData.GetWithId(m_selectSubQuestId);
            SubQuestDetailMasterData questDetail = SubQuestDetailMasterData.GetMaster(questData.event_quest_detail_id);
            SubQuestRewardMasterData questReward = SubQuestRewardMasterData.GetWithId(questDetail.quest_reward_id);
            int[] bonusCardId = questReward.campaign_card_ids;

            Dictionary<string, object> dic;
            CommonDeckDictionary(out dic);
            dic.Add("questId", m_selectSubQuestId);
            dic.Add("questDetailId", questData.event_quest_detail_id);
            dic.Add("selectSubQuestClusterNo", m_selectSubQuestClusterId);
            dic.Add("selectSubQuestNo", m_selectSubQuestId);
            dic.Add("subQuestData", questData);
            dic.Add("subQuestDetailData", questDetail);
            dic.Add("battleType", "subQuest");
            dic.Add("staticDeckGroupId", questData.static_deck_group_id);
            dic.Add("bonus_card_ids", bonusCardId);

            // 静的デッキ
            //静的デッキの挿入
            var ServerPool = ServerDataPool.Instance;
            // The static deck pool is cleared and refilled with this quest's decks, then deck id 1
            // is marked active, so entries from an earlier quest are not left in the pool.
            ServerPool.Clear(ServerDataPool.eDataType.StaticDeckData);

            ServerPool.AddData(ServerDataPool.eDataType.StaticDeckData, questData.static_decks);

            //選択したデッキのIDを保存
            (ServerPool.GetList(ServerDataPool.eDataType.StaticDeckData) as StaticDeckList).SetActiveDeckId(1);

            // staticDecks is added only for a non-null, non-empty array, so SortieReady sees the
            // key only when decks exist.
            if(questData.static_decks != null && questData.static_decks.Length > 0)
            {
                dic.Add("staticDecks", questData.static_decks);
            }

            //サブクエストのレベルタイプから入力するか入力しないかを選択し入力する
            //レベルタイプ　１＝設定されているユーザーレベル２＝battle_fixed_user_level３＝フィールドで入力する

            if(questData.user_level_type == 2)
            {
                // Level type 2 uses the shared battle_fixed_user_level constant and type 3 the
                // quest's own user_level; type 1 or any other value adds no fixedUserLevel key.
                // For example, type 3 with a user_level of 40 passes 40.
                dic.Add("fixedUserLevel", ConstantMasterData.GetInt("battle_fixed_user_level"));
            }
            else if(questData.user_level_type == 3)
            {
                dic.Add("fixedUserLevel", questData.user_level);
            }

            //デッキルールにトーナメントルールの場合dataに代入
            if (questData.deck_rule_type == 2)
            {
                // Only deck_rule_type 2 adds the flag; other rule types leave the key absent
                // rather than setting it to false.
                dic.Add("isTournamentRule", true); 
            }
            SceneChanger.Instance.Change("SortieReady", dic);
        }


        /// <summary>
        /// Same argument layout as State_SubQuestDeck, but with event quest records and event key
        /// names; keep the two in step when changing either.
        /// </summary>
        private void State_EventQuestDeck()
        {
            EventQuestMasterData questData = EventQuestMasterData.GetWithId(m_selectEventQuestId);
            EventQuestDetailMasterData questDetail = EventQuestDetailMasterData.GetMaster(questData.event_quest_detail_id);
            EventQuestRewardMasterData questReward = EventQuestRewardMasterData.GetWithId(questDetail.quest_reward_id);
            int[] bonusCardId = questReward.campaign_card_ids;

            Dictionary<string, object> dic;
            CommonDeckDictionary(out dic);
            dic.Add("questId", m_selectEventQuestId);
            dic.Add("questDetailId", questData.event_quest_detail_id);
            dic.Add("selectEventQuestClusterNo", m_selectEventQuestClusterId);
            dic.Add("selectEventQuestNo", m_selectEventQuestId);
            dic.Add("eventQuestData", questData);
            dic.Add("eventQuestDetailData", questDetail);
            dic.Add("battleType", "eventQuest");
            dic.Add("staticDeckGroupId", questData.static_deck_group_id);
            dic.Add("bonus_card_ids", bonusCardId);

            //静的デッキの挿入
            var ServerPool = ServerDataPool.Instance;
            // Same pool reset as for sub quests: clear, refill with this quest's decks, then
            // activate deck id 1.
            ServerPool.Clear(ServerDataPool.eDataType.StaticDeckData);

            ServerPool.AddData(ServerDataPool.eDataType.StaticDeckData, questData.static_decks);

            //選択したデッキのIDを保存
            (ServerPool.GetList(ServerDataPool.eDataType.StaticDeckData) as StaticDeckList).SetActiveDeckId(1);

            if (questData.static_decks != null && questData.static_decks.Length > 0)
            {
                dic.Add("staticDecks", questData.static_decks);
            }

            //レベルタイプから入力するか入力しないかを選択し入力する
            //レベルタイプ　１＝設定されているユーザーレベル２＝battle_fixed_user_level３＝フィールドで入力する

            if (questData.user_level_type == 2)
            {
                dic.Add("fixedUserLevel", ConstantMasterData.GetInt("battle_fixed_user_level"));
            }
            else if (questData.user_level_type == 3)
            {
                dic.Add("fixedUserLevel", questData.user_level);
            }

            //デッキルールにトーナメントルールの場合dataに代入
            if (questData.deck_rule_type == 2)
            {
                dic.Add("isTournamentRule", true);
            }

            SceneChanger.Instance.Change("SortieReady", dic);
        }

        /// <summary>
        /// Stops the home BGM, unloads the sound pool, and starts the argument dictionary with the
        /// world, area, chapter and story quest selections under the key names OnSetArg reads.
        /// Callers add further keys with Add, which throws on a duplicate, so none of them may
        /// reuse these four.
        /// </summary>
        private void CommonDeckDictionary(out Dictionary<string, object> dic)
        {
            // BGM解放
            SoundResource soundResource = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
            SoundSystem.instance.Stop(soundResource);
            SoundPool.instance.Unload();

            dic = new Dictionary<string, object>();
            dic.Add("selectWorldNo", m_selectWorldId);
            dic.Add("selectAreaNo", m_selectAreaId);
            dic.Add("selectChapterNo", m_selectChapterId);
            dic.Add("selectQuestNo", m_selectStoryQuestId);
        }


        /// <summary>
        /// Shows the map header items and clears every selection; it returns after one frame, and
        /// GameFlow runs it again for as long as m_state stays WorldSelect.
        /// </summary>
        private IEnumerator State_WorldSelect()
        {
            m_worldTop.SetActiveCrown(true);
            m_worldTop.SetActiveSubQuestBtn(true);
            m_worldTop.SetActiveEventQuestBtn(true);
            ResetSelectId(eState.WorldSelect);
            ResetSelectId(eState.WorldSelect);
            yield return null;
        }


        /// <summary>
        /// Area map. GameFlow calls it with m_state == AreaSelect, and then it waits for an area
        /// pick; skip states call it nested with m_state already set elsewhere, and then it only
        /// builds the menu and falls through the state checks.
        /// </summary>
        private IEnumerator State_AreaSelect()
        {
            m_worldTop.SetActiveCrown(true);
            m_worldTop.SetActiveSubQuestBtn(true);
            m_worldTop.SetActiveEventQuestBtn(true);
            m_menuArea.gameObject.SetActive(true);

            // Returning from the chapter list plays the zoom-out from the selected area before the
            // selection is cleared.
            if (m_prevState == eState.ChapterSelect)
            {
                yield return m_menuArea.ZoomOut(m_selectWorldId, m_selectAreaId);
            }

            // Selections and lower menus are reset only when this is the live state, so nested
            // skip calls keep the ids restored from the scene arguments.
            if (m_state == eState.AreaSelect)
            {
                ResetSelectId(eState.AreaSelect);
                ResetObj(eState.AreaSelect);
            }

            // ## 中身 ##
            if (m_selectWorldId != m_menuArea.nowWorldId)
            {
                // The area menu is rebuilt only when the world has changed; its callback writes
                // the picked id into m_selectAreaId for the loop below.
                m_menuArea.ResetAreaSelect();
                m_menuArea.Setup(m_selectWorldId, (int id) => { m_selectAreaId = id; });
            }

            // ロード画面解除
            yield return DeactiveNowloading(eState.AreaSelect);

            // The title, the new-open presentation and the pack release dialog appear only when
            // the player is actually on the area map.
            if (m_state == eState.AreaSelect)
            {
                m_worldTop.SetTitleText(eState.AreaSelect, m_selectWorldId);

                yield return m_menuArea.NewOpen();

                // パック解放通知ポップアップ
                DeviceManager.LoadShopBadgeData();
                // The flag is cleared and saved right after the dialog is shown, so the dialog
                // appears once per release.
                if (DeviceManager.shopBadgeData.m_isLordRelease)
                {
                    // Pack
                    ScrambleDialogUtil.ShowDialog_PackShop();
                    DeviceManager.shopBadgeData.m_isLordRelease = false;
                    DeviceManager.SaveShopBadgeData();
                }
            }

            // 次へ進むまでループ
            while (m_state == eState.AreaSelect)
            {
                // Example: tapping area 3 sets m_selectAreaId to 3; on the next frame the state
                // moves to ChapterSelect and 3 is stored as the last area, which SkipChapterSelect
                // reads on the next visit.
                if (m_selectAreaId != DEFAULT_NO)
                {
                    SetState(eState.ChapterSelect);
                    WorldStrageData.SetLastSelectedArea(m_selectAreaId);
                }
                yield return null;
            }

            // The zoom-in plays only for a forward move from the live area state, not when a skip
            // state passes through.
            if (m_state == eState.ChapterSelect && m_prevState == eState.AreaSelect)
            {
                yield return m_menuArea.ZoomIn(m_selectWorldId, m_selectAreaId);
            }

            // ## 後片付け ##
            if (m_state == eState.WorldSelect
                || m_state == eState.ChapterSelect || m_state == eState.StoryQuestSelect || m_state == eState.SkipChapterSelect)
            {
                // The area menu is hidden when moving to these states; for others, such as the sub
                // or event quest lists or BackHome, it stays active.
                m_menuArea.gameObject.SetActive(false);
            }

            yield return null;
        }


        /// <summary>
        /// 章選択
        /// </summary>
        /// <returns></returns>
        private IEnumerator State_ChapterSelect()
        {
            // Chapter list. It follows the same pattern as State_AreaSelect: live-state reset,
            // rebuild on area change, loading-screen removal, then polling until a chapter is
            // chosen.
            m_worldTop.SetActiveCrown(true);
            m_worldTop.SetActiveSubQuestBtn(true);
            m_worldTop.SetActiveEventQuestBtn(true);
            m_menuChapter.gameObject.SetActive(true);

            // Coming back from the story quest list zooms out from the chapter that was open.
            if (m_prevState == eState.StoryQuestSelect)
            {
                yield return m_menuChapter.ZoomOut(m_selectChapterId);
            }

            if (m_state == eState.ChapterSelect)
            {
                // Clearing m_selectChapterId here is what makes the loop wait for a fresh pick;
                // nested skip calls skip this step and keep the chapter from the arguments.
                ResetSelectId(eState.ChapterSelect);

                ResetObj(eState.ChapterSelect);
            }

            // ## 中身 ##
            if (m_selectAreaId != m_menuChapter.nowAreaId)
            {
                // The list is rebuilt only when the area differs from the one the menu currently
                // holds.
                m_menuChapter.ResetChapterSelect();
                m_menuChapter.Setup(m_selectAreaId,
                                    (int id) => {
                                        m_selectChapterId = id;
                                    });
            }

            // ロード画面解除
            yield return DeactiveNowloading(eState.ChapterSelect);

            if (m_state == eState.ChapterSelect)
            {
                m_worldTop.SetTitleText(eState.ChapterSelect, m_selectAreaId);
                yield return m_menuChapter.NewOpen();

                // パック解放通知ポップアップ
                DeviceManager.LoadShopBadgeData();
                if (DeviceManager.shopBadgeData.m_isLordRelease)
                {
                    // Pack
                    ScrambleDialogUtil.ShowDialog_PackShop();
                    DeviceManager.shopBadgeData.m_isLordRelease = false;
                    DeviceManager.SaveShopBadgeData();
                }
            }

            // 次へ進むまでループ
            while (m_state == eState.ChapterSelect)
            {
                // Picking a chapter moves to StoryQuestSelect and records that chapter as the last
                // one selected.
                if (m_selectChapterId != DEFAULT_NO)
                {
                    SetState(eState.StoryQuestSelect);
                    WorldStrageData.SetLastSelectedChapter(m_selectChapterId);
                }
                yield return null;
            }

            // The zoom-in runs as its own coroutine and is not awaited, so the next state starts
            // while it plays; it also runs after a nested skip call when a chapter was restored
            // from the arguments.
            if (m_selectChapterId != DEFAULT_NO)
            {
                StartCoroutine(m_menuChapter.ZoomIn(m_selectChapterId));
            }

            // ## 後片付け ##
            if (m_state == eState.AreaSelect)
            {
                // Only a back move to the area map hides the chapter list; forward moves and the
                // quest lists leave it beneath the next view.
                m_menuChapter.gameObject.SetActive(false);
            }

            yield return null;
        }


        /// <summary>
        /// Story quest list for the selected chapter; picking an entry leaves the scene for
        /// SortieReady.
        /// </summary>
        private IEnumerator State_StoryQuestSelect()
        {
            m_worldTop.SetActiveCrown(true);
            m_worldTop.SetActiveSubQuestBtn(true);
            m_worldTop.SetActiveEventQuestBtn(true);
            // Only the live state clears the sub and event cluster ids; the detail id is handled
            // separately below.
            if (m_state == eState.StoryQuestSelect)
            {
                ResetSelectId(eState.StoryQuestSelect);
            }

            m_menuStoryQuest.gameObject.SetActive(true);

            // ## 中身 ##
            if (m_selectChapterId != m_storyQuestChapterId)
            {
                // The chapter is cached in m_storyQuestChapterId so that returning to the same
                // chapter reuses the built list; Setup receives the detail id restored from the
                // arguments before that id is cleared.
                m_storyQuestChapterId = m_selectChapterId;
                m_menuStoryQuest.ResetStoryQuest();
                m_menuStoryQuest.Setup(m_selectChapterId,
                                       m_selectStoryQuestDetailId,
                                       (int id) => { m_selectStoryQuestDetailId = id; });
            }

            // Cleared after Setup so the polling loop waits for a new pick instead of firing on
            // the restored id.
            m_selectStoryQuestDetailId = DEFAULT_NO;

            m_worldTop.SetTitleText(eState.StoryQuestSelect, m_selectChapterId);
            // ロード画面解除
            yield return DeactiveNowloading(eState.StoryQuestSelect);

            // 次へ進むまでループ
            while (m_state == eState.StoryQuestSelect)
            {
                if (m_selectStoryQuestDetailId != DEFAULT_NO)
                {
                    // Builds the sortie arguments and requests the scene change; setting MAX then
                    // ends both this loop and GameFlow.
                    State_StoryQuestDeck();

                    SetState(eState.MAX);
                }
                yield return null;
            }

            // ## 後片付け ##
            if (m_state == eState.ChapterSelect)
            {
                // The list is hidden only when backing out to the chapter list.
                m_menuStoryQuest.gameObject.SetActive(false);
            }

            yield return null;
        }


        /// <summary>
        /// Sub quest cluster list. It hides the crown and its own header button and leaves the
        /// event quest button available.
        /// </summary>
        private IEnumerator State_SubQuestSelect()
        {
            m_worldTop.SetActiveCrown(false);
            m_worldTop.SetActiveSubQuestBtn(false);
            m_worldTop.SetActiveEventQuestBtn(true);
            if (m_state == eState.SubQuestSelect)
            {
                ResetSelectId(eState.SubQuestSelect);
            }

            m_menuSubQuest.gameObject.SetActive(true);

            // ## 中身 ##
            m_menuSubQuest.Setup((int id) => { m_selectSubQuestClusterId = id; });

            m_worldTop.SetTitleText(eState.SubQuestSelect, 0);
            m_worldTop.SetSubQuestBadge(true);

            // ロード画面解除
            yield return DeactiveNowloading(eState.SubQuestSelect);

            // 次へ進むまでループ
            while (m_state == eState.SubQuestSelect)
            {
                // A cluster pick moves to SubQuestPage; the cluster id survives there, because
                // ResetSelectId with SubQuestPage clears only the quest-level ids.
                if (m_selectSubQuestClusterId != DEFAULT_NO)
                {
                    SetState(eState.SubQuestPage);
                }
                yield return null;
            }

            // The list and alert are hidden on every exit, including the nested call from
            // SkipSubQuestPage.
            m_menuSubQuest.SetActiveList(false);
            m_menuSubQuest.SetActiveAlertMessage(false);

            // ## 後片付け ##
            if (m_state != eState.SubQuestPage)
            {
                // Leaving for anything but the event quest list drops the cached story quest menu,
                // by resetting it and clearing m_storyQuestChapterId, so it is rebuilt on the next
                // entry; moving between the sub and event lists keeps it.
                if(m_state != eState.EventQuestSelect)
                {
                    m_menuStoryQuest.ResetStoryQuest();
                    m_storyQuestChapterId = DEFAULT_NO;
                    yield return null;
                }

                // The cluster menu stays active only when going on to its page, so backing out of
                // the page shows it again.
                m_menuSubQuest.gameObject.SetActive(false);
            }

            yield return null;
        }


        /// <summary>
        /// Quests inside the selected sub quest cluster.
        /// </summary>
        private IEnumerator State_SubQuestPage()
        {
            m_worldTop.SetActiveCrown(false);
            m_worldTop.SetActiveSubQuestBtn(false);
            m_worldTop.SetActiveEventQuestBtn(true);
            // SubQuestPage has no case in ResetSelectId, so only the story, sub and event quest
            // ids are cleared; m_selectSubQuestClusterId is kept for Setup below.
            ResetSelectId(eState.SubQuestPage);

            m_menuSubQuestPage.gameObject.SetActive(true);

            // ## 中身 ##
            m_menuSubQuestPage.Setup(m_selectSubQuestClusterId,
                                     (int id) => { m_selectSubQuestId = id; });

            m_worldTop.SetTitleText(eState.SubQuestPage, m_selectSubQuestClusterId);

            // ロード画面解除
            yield return DeactiveNowloading(eState.SubQuestPage);

            // 次へ進むまでループ
            while (m_state == eState.SubQuestPage)
            {
                // A quest pick builds the sub quest sortie arguments and ends the flow with MAX.
                if (m_selectSubQuestId != DEFAULT_NO)
                {
                    State_SubQuestDeck();

                    SetState(eState.MAX);
                }
                yield return null;
            }

            // ## 後片付け ##
            if (m_state != eState.SubQuestSelect)
            {
                // The cluster menu is hidden unless backing out to it; the page itself is always
                // hidden.
                m_menuSubQuest.gameObject.SetActive(false);
            }
            m_menuSubQuestPage.gameObject.SetActive(false);

            yield return null;
        }


        /// <summary>
        /// Event quest cluster list, mirroring the sub quest list except that it fetches event data
        /// and passes OnClickBackBtn to the menu.
        /// </summary>
        private IEnumerator State_EventQuestSelect()
        {
            m_worldTop.SetActiveCrown(false);
            m_worldTop.SetActiveSubQuestBtn(true);
            m_worldTop.SetActiveEventQuestBtn(false);
            // Event data is fetched on every entry except a return from the page, where the data
            // is still current.
            if (m_prevState != eState.EventQuestPage)
            {
                yield return Apis.Api_GetEventQuest();
            }
            if (m_state == eState.EventQuestSelect)
            {
                ResetSelectId(eState.EventQuestSelect);
            }

            m_menuEventQuest.gameObject.SetActive(true);

            // ## 中身 ##
            m_menuEventQuest.Setup((int id) => { m_selectEventQuestClusterId = id; },
                                   OnClickBackBtn);

            m_worldTop.SetTitleText(eState.EventQuestSelect, 0);
            m_worldTop.SetEventQuestBadge(true);

            // ロード画面解除
            yield return DeactiveNowloading(eState.EventQuestSelect);

            // 次へ進むまでループ
            while (m_state == eState.EventQuestSelect)
            {
                // A cluster pick moves to EventQuestPage with the cluster id kept.
                if (m_selectEventQuestClusterId != DEFAULT_NO)
                {
                    SetState(eState.EventQuestPage);
                }
                yield return null;
            }

            // RemoveList runs on every exit, including the nested call from SkipEventQuestPage.
            m_menuEventQuest.RemoveList();

            // ## 後片付け ##
            if (m_state != eState.EventQuestPage)
            {
                // As in the sub quest list, the story quest menu cache is dropped unless moving to
                // the sub quest list.
                if(m_state != eState.SubQuestSelect)
                {
                    m_menuStoryQuest.ResetStoryQuest();
                    m_storyQuestChapterId = DEFAULT_NO;
                    yield return null;
                }

                m_menuEventQuest.gameObject.SetActive(false);
            }

            yield return null;
        }


        /// <summary>
        /// Quests in the selected event cluster.
        /// </summary>
        private IEnumerator State_EventQuestPage()
        {
            m_worldTop.SetActiveCrown(false);
            m_worldTop.SetActiveSubQuestBtn(true);
            m_worldTop.SetActiveEventQuestBtn(false);

            // Only entries that did not come from the cluster list, such as the shortcut path,
            // check that the cluster still has quests.
            if (m_prevState != eState.EventQuestSelect)
            {
                // クラスター以下にデータが何も無ければ再選択する
                ServerDataPool instance = ServerDataPool.Instance;

                // Searches the pooled event quest masters by event_quest_cluster_id; no array, an
                // empty array or a null first entry sends the player back to the cluster list.
                var findData = instance.GetList(ServerDataPool.eDataType.EventQuestMasterData).SearchAll("event_quest_cluster_id", m_selectEventQuestClusterId) as EventQuestMasterData[];

                if(findData == null || findData.Length == 0 || findData[0] == null)
                {
                    SetState(eState.EventQuestSelect);
                    yield break;
                }
            }

            // Like SubQuestPage, this clears only the quest-level ids and keeps the cluster id.
            ResetSelectId(eState.EventQuestPage);

            m_menuEventQuestPage.gameObject.SetActive(true);

            // ## 中身 ##
            m_menuEventQuestPage.Setup(m_selectEventQuestClusterId,
                                       m_eventPoint,
                                       (int id) => { m_selectEventQuestId = id; },
                                       OnClickBackBtn);

            // The event point is consumed once; later visits pass DEFAULT_NO to the page menu.
            m_eventPoint = DEFAULT_NO;

            m_worldTop.SetTitleText(eState.EventQuestPage, m_selectEventQuestClusterId);

            // ロード画面解除
            yield return DeactiveNowloading(eState.EventQuestPage);

            // 次へ進むまでループ
            while (m_state == eState.EventQuestPage)
            {
                // A quest pick builds the event quest sortie arguments and ends the flow with MAX.
                if (m_selectEventQuestId != DEFAULT_NO)
                {
                    State_EventQuestDeck();

                    SetState(eState.MAX);
                }
                yield return null;
            }

            // ## 後片付け ##
            if (m_state != eState.EventQuestSelect)
            {
                m_menuEventQuest.gameObject.SetActive(false);
            }
            m_menuEventQuestPage.gameObject.SetActive(false);

            // The looped RESULT_POINT sound effect is stopped on every exit from the page.
            var res = SoundNameList.GetResource(SoundNameList.SE.RESULT_POINT);
            res.isLoop = true;
            SoundSystem.instance.Stop(res);

            yield return null;
        }


        /// <summary>
        /// Default entry: reopens the chapter list of the stored last area, or the area map when no
        /// area is stored.
        /// </summary>
        private IEnumerator State_SkipChapterSelect()
        {
            // 直前に選択していたものを取得
            int lastSelectedAreaId = WorldStrageData.GetLastSelectedArea();

            // A stored value of 0 is treated as no last area.
            if (lastSelectedAreaId == 0)
            {
                SetState(eState.AreaSelect);
                yield break;
            }

            // 戻し
            yield return State_AreaSelect();
            // This runs after the nested area call, which builds the map without waiting because
            // m_state is still SkipChapterSelect, and which hides the map on exit; the stored area
            // then becomes the selection.
            m_selectAreaId = lastSelectedAreaId;

            // m_prevState becomes SkipChapterSelect, so ChapterSelect skips its zoom-out, clears
            // the chapter and lower ids and builds the list for this area. The loading screen is
            // still up at this point and is removed by ChapterSelect.
            SetState(eState.ChapterSelect);

            yield return null;
        }


        /// <summary>
        /// Shortcut to the story quests: GetSkipState chooses where the player lands, and the
        /// nested calls build the menus above that point.
        /// </summary>
        private IEnumerator State_SkipStoryQuest()
        {
            eState state = GetSkipState();
            // Set before the nested calls, so whichever of the area or chapter calls matches the
            // target runs live and waits for input, while the others only build their menus.
            SetState(state);

            yield return State_AreaSelect();
            if (m_state == eState.AreaSelect)
            {
                yield break;
            }

            // With a StoryQuestSelect target, this builds the chapter list without waiting;
            // GameFlow then runs the story quest list.
            yield return State_ChapterSelect();

            yield return null;
        }


        /// <summary>
        /// Shortcut to the sub quest list, with the story path behind it rebuilt from the arguments
        /// or the stored area so back navigation has menus to return to.
        /// </summary>
        private IEnumerator State_SkipSubQuestSelect()
        {
            SetState(eState.SubQuestSelect);

            yield return State_AreaSelect();
            int lastSelectedAreaId = WorldStrageData.GetLastSelectedArea();
            // The area comes from the arguments or, failing that, from the stored last area; with
            // neither, the chapter step is skipped.
            if (m_selectAreaId != DEFAULT_NO || lastSelectedAreaId != 0)
            {
                if (m_selectAreaId == DEFAULT_NO)
                {
                    m_selectAreaId = lastSelectedAreaId;
                }

                // Hidden explicitly because State_AreaSelect keeps the map active when m_state is
                // SubQuestSelect.
                m_menuArea.gameObject.SetActive(false);

                yield return State_ChapterSelect();
            }

            // The story quest list is built only when a chapter id is already set, which here
            // comes from the scene arguments.
            if (m_selectChapterId != DEFAULT_NO)
            {
                yield return State_StoryQuestSelect();
            }

            yield return null;
        }


        /// <summary>
        /// Works like SkipSubQuestSelect, then also builds the cluster list without waiting, so the
        /// page opens over it.
        /// </summary>
        private IEnumerator State_SkipSubQuestPage()
        {
            SetState(eState.SubQuestPage);

            yield return State_AreaSelect();
            int lastSelectedAreaId = WorldStrageData.GetLastSelectedArea();
            if (m_selectAreaId != DEFAULT_NO || lastSelectedAreaId != 0)
            {
                if (m_selectAreaId == DEFAULT_NO)
                {
                    m_selectAreaId = lastSelectedAreaId;
                }

                m_menuArea.gameObject.SetActive(false);

                yield return State_ChapterSelect();
            }

            if (m_selectChapterId != DEFAULT_NO)
            {
                yield return State_StoryQuestSelect();
            }

            // With m_state at SubQuestPage, the nested call keeps the cluster id from the
            // arguments and leaves the list menu active for back navigation.
            yield return State_SubQuestSelect();

            yield return null;
        }


        /// <summary>
        /// Event quest counterpart of SkipSubQuestSelect.
        /// </summary>
        private IEnumerator State_SkipEventQuestSelect()
        {
            SetState(eState.EventQuestSelect);

            yield return State_AreaSelect();
            int lastSelectedAreaId = WorldStrageData.GetLastSelectedArea();
            if (m_selectAreaId != DEFAULT_NO || lastSelectedAreaId != 0)
            {
                if (m_selectAreaId == DEFAULT_NO)
                {
                    m_selectAreaId = lastSelectedAreaId;
                }

                m_menuArea.gameObject.SetActive(false);

                yield return State_ChapterSelect();
            }

            if (m_selectChapterId != DEFAULT_NO)
            {
                yield return State_StoryQuestSelect();
            }

            yield return null;
        }


        /// <summary>
        /// Event quest counterpart of SkipSubQuestPage.
        /// </summary>
        private IEnumerator State_SkipEventQuestPage()
        {
            SetState(eState.EventQuestPage);

            yield return State_AreaSelect();
            int lastSelectedAreaId = WorldStrageData.GetLastSelectedArea();
            if (m_selectAreaId != DEFAULT_NO || lastSelectedAreaId != 0)
            {
                if (m_selectAreaId == DEFAULT_NO)
                {
                    m_selectAreaId = lastSelectedAreaId;
                }

                m_menuArea.gameObject.SetActive(false);

                yield return State_ChapterSelect();
            }

            if (m_selectChapterId != DEFAULT_NO)
            {
                yield return State_StoryQuestSelect();
            }

            // This nested call fetches event data, since m_prevState is SkipEventQuestPage; the
            // page state then validates the cluster because it was not entered from the list.
            yield return State_EventQuestSelect();

            yield return null;
        }


        /// <summary>
        /// Clears selections from the given level downward, and clears the story, sub and event
        /// quest ids for every state. Example: AreaSelect clears the area, chapter, story detail
        /// and both cluster ids but keeps the world. States without a case clear only those three
        /// quest ids.
        /// </summary>
        private void ResetSelectId(eState state)
        {
            m_selectStoryQuestId = DEFAULT_NO;
            m_selectSubQuestId = DEFAULT_NO;
            m_selectEventQuestId = DEFAULT_NO;
            switch (state)
            {
            case eState.WorldSelect:
                m_selectWorldId = DEFAULT_NO;
                m_selectAreaId = DEFAULT_NO;
                m_selectChapterId = DEFAULT_NO;
                m_selectStoryQuestDetailId = DEFAULT_NO;
                m_selectSubQuestClusterId = DEFAULT_NO;
                m_selectEventQuestClusterId = DEFAULT_NO;
                break;
            case eState.AreaSelect:
                m_selectAreaId = DEFAULT_NO;
                m_selectChapterId = DEFAULT_NO;
                m_selectStoryQuestDetailId = DEFAULT_NO;
                m_selectSubQuestClusterId = DEFAULT_NO;
                m_selectEventQuestClusterId = DEFAULT_NO;
                break;
            case eState.ChapterSelect:
                m_selectChapterId = DEFAULT_NO;
                m_selectStoryQuestDetailId = DEFAULT_NO;
                m_selectSubQuestClusterId = DEFAULT_NO;
                m_selectEventQuestClusterId = DEFAULT_NO;
                break;
            // StoryQuestSelect leaves m_selectStoryQuestDetailId alone; State_StoryQuestSelect
            // clears it after passing it to Setup.
            case eState.StoryQuestSelect:
                m_selectSubQuestClusterId = DEFAULT_NO;
                m_selectEventQuestClusterId = DEFAULT_NO;
                break;
            case eState.SubQuestSelect:
                m_selectSubQuestClusterId = DEFAULT_NO;
                m_selectStoryQuestDetailId = DEFAULT_NO;
                m_selectEventQuestClusterId = DEFAULT_NO;
                break;
            case eState.EventQuestSelect:
                m_selectEventQuestClusterId = DEFAULT_NO;
                m_selectStoryQuestDetailId = DEFAULT_NO;
                m_selectSubQuestClusterId = DEFAULT_NO;
                break;
            }
        }


        /// <summary>
        /// Resets the menus below the given level and always clears the story quest chapter cache,
        /// so the next StoryQuestSelect rebuilds its list.
        /// </summary>
        private void ResetObj(eState state)
        {
            switch (state)
            {
            case eState.WorldSelect:
                m_menuArea.ResetAreaSelect();
                m_menuChapter.ResetChapterSelect();
                m_menuStoryQuest.ResetStoryQuest();
                break;
            case eState.AreaSelect:
                m_menuChapter.ResetChapterSelect();
                m_menuStoryQuest.ResetStoryQuest();
                break;
            case eState.ChapterSelect:
                m_menuStoryQuest.ResetStoryQuest();
                break;
            }
            m_storyQuestChapterId = DEFAULT_NO;
        }


        /// <summary>
        /// Ignores repeated requests for the current state so that m_prevState keeps the real
        /// previous state. Example: AreaSelect to ChapterSelect, then ChapterSelect again, leaves
        /// m_prevState at AreaSelect.
        /// </summary>
        private void SetState(eState state)
        {
            if (m_state == state)
            {
                return;
            }

            m_prevState = m_state;
            m_state = state;
        }


        /// <summary>
        /// Must run before GameFlow reads the array; any eState value added below MAX needs a line
        /// here, otherwise its slot stays null and invoking it throws.
        /// </summary>
        private void SetStateFuncs()
        {
            m_stateFuncs = new Func<IEnumerator>[(int)eState.MAX];
            m_stateFuncs[(int)eState.BackHome]              = State_BackHome;
            m_stateFuncs[(int)eState.WorldSelect]           = State_WorldSelect;
            m_stateFuncs[(int)eState.AreaSelect]            = State_AreaSelect;
            m_stateFuncs[(int)eState.ChapterSelect]         = State_ChapterSelect;
            m_stateFuncs[(int)eState.StoryQuestSelect]      = State_StoryQuestSelect;
            m_stateFuncs[(int)eState.SubQuestSelect]        = State_SubQuestSelect;
            m_stateFuncs[(int)eState.SubQuestPage]          = State_SubQuestPage;
            m_stateFuncs[(int)eState.EventQuestSelect]      = State_EventQuestSelect;
            m_stateFuncs[(int)eState.EventQuestPage]        = State_EventQuestPage;
            m_stateFuncs[(int)eState.SkipChapterSelect]     = State_SkipChapterSelect;
            m_stateFuncs[(int)eState.SkipStoryQuest]        = State_SkipStoryQuest;
            m_stateFuncs[(int)eState.SkipSubQuestSelect]    = State_SkipSubQuestSelect;
            m_stateFuncs[(int)eState.SkipSubQuestPage]      = State_SkipSubQuestPage;
            m_stateFuncs[(int)eState.SkipEventQuestSelect]  = State_SkipEventQuestSelect;
            m_stateFuncs[(int)eState.SkipEventQuestPage]    = State_SkipEventQuestPage;
        }


        /// <summary>
        /// Maps each state to where back leads; states not listed, including the skip states,
        /// default to AreaSelect, and AreaSelect leads to BackHome.
        /// </summary>
        private eState GetBackState(eState state)
        {
            eState backState = eState.AreaSelect;

            switch (state)
            {
            case eState.AreaSelect:
                backState = eState.BackHome;
                break;
            case eState.ChapterSelect:
                backState = eState.AreaSelect;
                break;
            case eState.StoryQuestSelect:
                backState = eState.ChapterSelect;
                break;
            case eState.SubQuestPage:
                backState = eState.SubQuestSelect;
                break;
            case eState.EventQuestPage:
                backState = eState.EventQuestSelect;
                break;
            // The sub and event lists return to the deepest story level still selected. Example:
            // area 2 chosen with the chapter at DEFAULT_NO gives ChapterSelect; with neither
            // chosen, the AreaSelect default applies.
            case eState.SubQuestSelect:
            case eState.EventQuestSelect:
                if (m_selectChapterId != DEFAULT_NO)
                {
                    backState = eState.StoryQuestSelect;
                }
                else if (m_selectAreaId != DEFAULT_NO)
                {
                    backState = eState.ChapterSelect;
                }
                break;
            }

            return backState;
        }


        /// <summary>
        /// Chooses where the story quest shortcut lands: newly opened areas in the world come
        /// first, then newly opened chapters in the area, otherwise the story quest list. A null or
        /// empty id array counts as nothing new.
        /// </summary>
        private eState GetSkipState()
        {
            // エリアに新規解放があればエリアから開始
            int[] newOpens = m_menuArea.GetNewOpenIds(m_selectWorldId);
            if (newOpens != null && newOpens.Length > 0)
            {
                return eState.AreaSelect;
            }

            // 章に新規解放があったら章からはじめる
            newOpens = m_menuChapter.GetNewOpenIds(m_selectAreaId);
            if (newOpens != null && newOpens.Length > 0)
            {
                return eState.ChapterSelect;
            }

            return eState.StoryQuestSelect;
        }


        /// <summary>
        /// Removes the loading screen only the first time after GameFlow arms m_isSkip, and only
        /// for the live state, so nested skip calls, which pass a state other than m_state, leave
        /// it up. It waits a frame, hides the tips, deactivates the screen and clears m_loading to
        /// enable the back button.
        /// </summary>
        private IEnumerator DeactiveNowloading(eState state)
        {
            if (!m_isSkip || state != m_state)
            {
                yield break;
            }
            m_isSkip = false;

            yield return null;

            // ロード画面
            yield return Menu_NowLoading.Instance.Deactive_Tips();
            Menu_NowLoading.Instance.Deactive();

            m_loading = false;
        }
    }
}
