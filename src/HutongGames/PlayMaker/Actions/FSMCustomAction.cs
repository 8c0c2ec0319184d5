/*
 * Provides PlayMaker actions for the tutorial and the helpers they use. When the FSM enters a
 * state, each action's OnEnter runs. Most actions do their work and call Finish at once. Some stay
 * active: Act_CheckGameObjectActive and Act_FooterButton poll in OnUpdate. Act_FadeInOut waits for
 * a fade callback, and Act_GachaPerformance waits for a coroutine and a callback. Shared objects
 * are reached through static Instance properties such as TutorialManager, FadeManager and
 * RootUIManager. IngameCustomActionUtil wraps the tutorial view and controller lookups so that
 * they return null instead of throwing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker.Actions;
using Scramble.Lib.Api;
using Scramble.Game.Master;
using Scramble.InGame.Util;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Gacha.Performance;
using Scramble.Game.Common.UI;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// キャラクターメッセージウィンドウを表示
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("キャラクターメッセージウィンドウを表示")]
    public class Act_OpenCharacterMessage : FsmStateAction
    {
        //キャラクター名
        public string m_characterName;

        //キャラクターの画像ファイル名
        public string m_characterImage;

        //キャラクターの位置
        public MessagePosition m_messagePostion;

        //テキスト
        [UIHint(UIHint.TextArea)]
        public string m_characterText;

        //メッセージマネージャー
        MessageManager m_messageManager = null;

        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEnter()
        {
            // The message manager is read from the tutorial UI only while the cached field tests
            // false, so later entries reuse the first lookup.
            if( !m_messageManager )
            {
                m_messageManager = TutorialManager.Instance.tutorialUIView.messageManager;
            }

            m_messageManager.OpenCharacterMessage( m_characterName, m_characterText, 0,m_messagePostion ,null);
            // The action finishes in the same call that opens the window, so the state does not
            // wait for the message to be read or closed.
            Finish();
        }
    }

    /// <summary>
    /// キャラクターメッセージウィンドウを非表示
    /// </summary>
    [ActionCategory("Scramble")]
    [Tooltip("キャラクターメッセージウィンドウを非表示")]
    public class Act_CloseCharacterMessage : FsmStateAction
    {
        //メッセージマネージャー
        MessageManager m_messageManager = null;

        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEnter()
        {
            // This uses the same cached lookup as the open action; each action instance keeps its
            // own cache.
            if( !m_messageManager )
            {
                m_messageManager = TutorialManager.Instance.tutorialUIView.messageManager;
            }

            m_messageManager.CloseMessage();
            Finish();
        }
    }

    /// <summary>
    /// 指定されたGameObjectが表示されたかを確認。
    /// 指定のGameObjectが表示されるまで次のノードを実行しない。
    /// </summary>
    [ActionCategory("Scramble")]
    [Title("指定されたGameObjectが表示されたかを確認。指定のGameObjectが表示されるまで次のノードを実行しない。")]
    public class Act_CheckGameObjectActive: FsmStateAction
    {
        /// <summary>
        /// This is the wanted state. The action finishes once the target's activeInHierarchy equals
        /// it, so false waits until the target is hidden or cannot be found.
        /// </summary>
        public bool m_isActive = true;

        // 調査対象のSceneオブジェクト
        public FsmOwnerDefault m_targetGameObject;

        // 対象Sceneの名前
        //(Sceneを設定せずにヒエラルキーで存在確認をとる場合は string.Empty にすること)
        public string m_targetSceneName;

        // 対象GameObjectへのヒエラルキーのパス
        public string m_targetGameObjectPath;

        // GameObjectが表示された時に飛ばすイベント
        public FsmEvent m_finishEvent;

        // 見つけたGameObject
        GameObject m_goTarget = null;

        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
            // The cached target is cleared so that the next entry searches again instead of
            // watching a stale object.
            m_goTarget = null;
            m_finishEvent = null;
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEnter()
        {
            // パスが空
            if( m_targetGameObjectPath == string.Empty )
            {
                // An empty path means the FSM owner target is used. Only the exact empty string
                // selects this branch; a null path does not.
                m_goTarget = Fsm.GetOwnerDefaultTarget(m_targetGameObject);
            // シーンの名前が空
            }else if( m_targetSceneName == string.Empty ){
                // GameObject.Find searches every loaded scene but returns only active objects.
                // That is why OnUpdate repeats the search while nothing has been found.
                m_goTarget = GameObject.Find( m_targetGameObjectPath );
            }else{

                // シーンの名前が被ることはないと思うので
                // 最初に見つけたシーンを返す
                UnityEngine.SceneManagement.Scene scene = SceneManager.GetSceneByName(m_targetSceneName);

                // シーンの一番上にあるオブジェクトをリスト化
                GameObject[] roots = scene.GetRootGameObjects();

                // オブジェクトの名前がMatchするか探す
                foreach( var root in roots )
                {
                    // Only the scene's top-level objects are compared, by exact name, so the path
                    // must name a root rather than a slash-separated path. Unlike GameObject.Find,
                    // this branch can also return an inactive root.
                    if( root.name == m_targetGameObjectPath )
                    {
                        m_goTarget =root;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
            // 未取得なら再検索（非表示のオブジェクトは見つからないため）
            if( m_goTarget == null )
            {
                // While no target is held, the whole lookup in OnEnter reruns every frame. Once a
                // target is found, the reference is kept and only its active state is checked.
                OnEnter();
            }

            // 取ってきたオブジェクトが active かどうかが引数と一致したらタスク完了
            bool isTargetActive = ( m_goTarget != null ) && m_goTarget.activeInHierarchy;
            // For example, if m_isActive is false and the target is never found, isTargetActive is
            // false. The values match, so the action finishes on its first update.
            if( isTargetActive == m_isActive )
            {
                Finish();
                // The finish event is optional; without one the action only finishes and sends
                // nothing.
                if( m_finishEvent != null )
                {
                    Fsm.Event( m_finishEvent );
                }
            }
        }
    }

    /// <summary>
    /// 指定されたEffectを表示する
    /// </summary>
    [ActionCategory("Scramble")]
    public class Act_ActiveEffect : FsmStateAction
    {
        /// <summary>
        /// エフェクト名
        /// </summary>
        [RequiredField]
        public FsmString EffectName = null;
        /// <summary>
        /// 起動・停止フラグ
        /// </summary>
        [RequiredField]
        public FsmBool isActive = null;

        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEnter()
        {
            // The effect must be found by Transform.Find under the tutorial's effect root. If
            // nothing matches, Find returns null and the .gameObject access throws a
            // NullReferenceException.
            TutorialManager.Instance.EffectRootTrans.Find(EffectName.Value).gameObject.SetActive(isActive.Value);
            Finish();
        }
    }

    /// <summary>
    /// ゲームのイベントをメタップスへ通知する
    /// </summary>
    [ActionCategory("Scramble")]
    public class Act_SendMetaps : FsmStateAction
    {
        /// <summary>
        /// イベント名
        /// </summary>
        [RequiredField]
        public FsmString EventName = null;

        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEnter()
        {
            // The event name is passed through to TutorialManager unchanged, and the action
            // finishes in the same call.
            TutorialManager.Instance.FSMCall_SendMetaps(EventName.Value);
            Finish();
        }
    }

    /// <summary>
    /// 指定したコンポーネントをON/OFFにする抽象クラス
    /// </summary>
    [ActionCategory( "Scramble" )]
    public abstract class Act_CommpornentActive : FsmStateAction
    {
        // ON/OFFフラグ
        public bool m_isActive = false;

        /// <summary>
        /// 実行開始時
        /// </summary>
        public override void OnEnter()
        {
            // Subclasses put their work in Setup. OnEnter runs it once per state entry and
            // finishes straight away, so nothing is left pending for OnUpdate.
            Setup();
            Finish();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
        }

        /// <summary>
        /// 詳細処理はここ
        /// </summary>
        protected virtual void Setup()
        {
        }
    }

//↓CommpornentActive 実装クラス

    /// <summary>
    /// すべてのCustomScrollRectのコンポーネントのON/OFF
    /// </summary>
    [Tooltip( "CustomScrollRectをすべてON/OFFにする" )]
    public class Act_ScrollRectActive : Act_CommpornentActive
    {
        /// <summary>
        /// 各オブジェクトのON/OFF
        /// </summary>
        protected override void Setup()
        {
            // FindObjectsOfType returns only active loaded objects, so a CustomScrollRect on an
            // inactive object keeps its current enabled state.
            CustomScrollRect[] allScrollRects = UnityEngine.Object.FindObjectsOfType( typeof( CustomScrollRect ) ) as CustomScrollRect[];
            foreach( CustomScrollRect element in allScrollRects )
            {
                element.enabled = m_isActive;
            }
        }
    }

    /// <summary>
    /// 指定オブジェクトのScrollRectのコンポーネントのON/OFF
    /// </summary>
    [Tooltip( "指定オブジェクトのScrollRectをON/OFFにする" )]
    public class Act_ScrollRectActive_AtObject : Act_CommpornentActive
    {
        // ターゲットのオブジェクト名
        [RequiredField][Tooltip( "ターゲットのオブジェクト" )]
        public FsmString m_targetObject;

        /// <summary>
        /// 各オブジェクトのON/OFF
        /// </summary>
        protected override void Setup()
        {
            // GameObject.Find matches active objects only. If the object or its ScrollRect is
            // missing, the action changes nothing and still finishes.
            var targetGameObj = GameObject.Find( m_targetObject.Value );

            UnityEngine.UI.ScrollRect scrollRect = null;
            if( targetGameObj != null )
            {
                scrollRect =
                    targetGameObj.GetComponent
                    <UnityEngine.UI.ScrollRect>();
            }

            // ScrollRect が取れていたら、ON/OFF
            if( scrollRect != null )
            {
                scrollRect.enabled = m_isActive;
            }
        }
    }

    /// <summary>
    /// 指定オブジェクトのCanvasGroupのblockRaycastのON/OFF
    /// </summary>
    [Tooltip( "指定オブジェクトのCanvasGroupのblockRaycastをON/OFFにする" )]
    public class Act_CanvasGroupBlocksRaycastsActive_AtObject : Act_CommpornentActive
    {
        // ターゲットのオブジェクト名
        [RequiredField][Tooltip( "ターゲットのオブジェクト" )]
        public FsmString m_targetObject;

        /// <summary>
        /// 各オブジェクトのON/OFF
        /// </summary>
        protected override void Setup()
        {
            // If blocksRaycasts is set false, the group's UI stops receiving raycasts. A missing
            // object or CanvasGroup is skipped without error.
            var targetGameObj = GameObject.Find( m_targetObject.Value );

            UnityEngine.CanvasGroup canvasGroup = null;
            if( targetGameObj != null )
            {
                canvasGroup =
                    targetGameObj.GetComponent
                    <UnityEngine.CanvasGroup>();
            }

            // CanvasGroup が取れていたら、ON/OFF
            if( canvasGroup != null )
            {
                canvasGroup.blocksRaycasts = m_isActive;
            }
        }
    }

    /// <summary>
    /// フェードイン/アウトを行う
    /// </summary>
    [ActionCategory("Scramble")]
    public class Act_FadeInOut : FsmStateAction
    {
        //フェードイン/アウト
        [RequiredField]
        [Title("チェック:FadeIn")]
        public FsmBool FadeIn;
        [RequiredField]
        public FsmFloat FadeTime;
        /// <summary>
        /// FinishEvent is sent from OnFadeEnd, either when FadeManager calls back or at once when
        /// FastFinish is set.
        /// </summary>
        [RequiredField]
        public FsmEvent FinishEvent;

        //ノード飛ばし
        [Title("チェック:フェード完了待たずにFinish")]
        [RequiredField]
        public FsmBool FastFinish;

        //初期化
        public override void Reset()
        {
            //フェードイン:デフォオフ
            FadeIn = false;
            //フェードイン時間1秒
            FadeTime = 1.0f;
            //イベント初期化
            FinishEvent = null;
        }

        //開始
        public override void OnEnter()
        {
            //フェード終了時コール
            System.Action rCallBack = OnFadeEnd;

            //ノード飛ばす場合はコールバック外す
            if (FastFinish.Value)
            {
                // Dropping the callback makes OnFadeEnd run only once, from the direct call below,
                // rather than a second time when the fade ends.
                rCallBack = null;
            }

            // フェードイン
            if (FadeIn.Value)
            {
                FadeManager.Instance.FadeIn( FadeTime.Value, rCallBack);
            }
            //フェードアウト
            else
            {
                FadeManager.Instance.FadeOut( FadeTime.Value, rCallBack);
            }

            //フェード完了を待たずに終了
            if (FastFinish.Value)
            {
                // For example, with FastFinish true and FadeIn false, FadeOut starts with a null
                // callback. FinishEvent is then sent in this same call, before the fade completes.
                OnFadeEnd();
            }
        }

        //フェード終了処理
        public void OnFadeEnd()
        {
            // 次のノードへ移行
        	Fsm.Event(FinishEvent);
            // The event is sent before Finish is called.
            Finish();
        }


    }

    /// <summary>
    /// ボタンの押下検知
    /// </summary>
    public class Act_FooterButton : FsmStateAction
    {
        // ボタンID
        public Menu_Footer.eButton m_button;

        // イベント
        public FsmEvent m_finishEvent;

        // フッター
        Menu_Footer m_menuFooter = null;

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Reset()
        {
            m_menuFooter = null;
            m_finishEvent = null;
        }

        /// <summary>
        /// 開始
        /// </summary>
        public override void OnEnter()
        {
            // The footer singleton is read again on every entry. OnUpdate then compares against it
            // each frame.
            m_menuFooter = Menu_Footer.Instance;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
            // 指定ボタンが押されたら終了
            if( m_button == m_menuFooter.GetCurrentButton() )
            {
                // The action polls each update and finishes in the first frame in which the
                // footer's current button equals the chosen one.
                Finish();
                Fsm.Event( m_finishEvent );
            }
        }
    }

    /// <summary>
    /// ガチャ演出
    /// </summary>
    [ActionCategory("Scramble")]
    public class Act_GachaPerformance : FsmStateAction
    {
        //ガチャ演出終了時イベント
        [RequiredField]
        public FsmEvent FinishEvent;

        /// <summary>
        /// This holds the instantiated performance so that GachaEnd can destroy it.
        /// </summary>
        GachaPerformance m_Gacha = null;

        //初期化
        public override void Reset()
        {
        }

        //開始
        public override void OnEnter()
        {
            // OnEnter does not call Finish. The action stays active until the performance calls
            // back into GachaEnd.
            StartCoroutine(StartGacha());
        }

        IEnumerator StartGacha()
        {
            //メインUIカメラを無効
            RootUIManager.Instance.uiCamera.gameObject.SetActive(false);
            // Both UI cameras stay hidden during the performance; GachaEnd turns them back on.
            RootUIManager.Instance.uiCameraOver.gameObject.SetActive(false);

            //ロード画面を消す
            Menu_NowLoading.Instance.Deactive(true);

            //ガチャ演出オブジェクト読み込み
            ResourceRequest res = Resources.LoadAsync("Gacha/Gacha_Performance", typeof(GameObject));

            //チュートリアルガチャを引く
            int gachaID = ConstantMasterData.GetInt("tutorial_card_gacha_details_id");
            // The gacha request is awaited while the prefab keeps loading in the background, so
            // the load and the request overlap.
            yield return Apis.Api_GachaRollData(gachaID);


            // This polls the asynchronous load once per frame until it is done.
            while (res.isDone == false)
            {
                yield return null;
            }

            GameObject prefab = res.asset as GameObject;
            // With worldPositionStays false, the prefab keeps its local transform under the FSM
            // owner. The next line then zeroes its local position.
            GameObject gachaGameObject = GameObject.Instantiate(prefab, Owner.transform, false);

            //ローカル座標移動
            gachaGameObject.transform.localPosition = Vector3.zero;

            // GachaPerformance must be on the prefab's root object; its callback is the only route
            // to GachaEnd.
            m_Gacha = gachaGameObject.GetComponent<GachaPerformance>();

            //有効化
            m_Gacha.gameObject.SetActive(true);

            //開始
            m_Gacha.Setup(()=> GachaEnd(),true);
        }

        void GachaEnd()
        {
            //ガチャ削除
            Object.Destroy(m_Gacha.gameObject);

            //メインUIカメラを有効
            RootUIManager.Instance.uiCamera.gameObject.SetActive(true);
            RootUIManager.Instance.uiCameraOver.gameObject.SetActive(true);

            // The finish event is sent after the instance is destroyed and the cameras are
            // restored, and before Finish is called.
            Fsm.Event(FinishEvent);
            Finish();
        }
    }

    /// <summary>
    /// インゲーム開始
    /// </summary>
    [ActionCategory("Scramble")]
    public class Act_InGameStart : FsmStateAction
    {
        //ミッションID
        [RequiredField]
        public FsmInt EventID;

        //ミッションサブID
        [RequiredField]
        public FsmInt EventDetailID;

        //初期化
        public override void Reset()
        {
        }

        //開始
        public override void OnEnter()
        {

            StartCoroutine(GameFlow());
            // Finish is called right after the coroutine starts, so the state does not wait for
            // the API calls or the scene change.
            Finish();
        }

        public void OnGameEnd()
        {
        }

        /// <summary>
        /// ゲーム開始処理(API呼出し＆データ作成)
        /// </summary>
        IEnumerator GameFlow()
        {
            // Each request is awaited before the next one starts. The quest-start call comes last,
            // after the event quest and user data requests.
            yield return Apis.Api_GetEventQuest();
            yield return Apis.Api_GetUserLordData(false);

            yield return Apis.Api_EventQuestStart(EventID.Value, 1, 1, 0);

            InGameRand.StartRandAuto();

            //シーンオプション
            Dictionary<string, object> sceneArg = new Dictionary<string, object>(2);

            BattleUserData data = GetBattleData();
            // The same BattleUserData object goes both into the scene arguments and into
            // ServerDataPool.
            sceneArg.Add("battleUserData", data);
            sceneArg.Add("btlMode", "eventQuest");

            ServerDataPool.Instance.AddData(data);

            //シーン切り替え
            SceneChanger.Instance.Change("InGame", sceneArg);

            //NowLoading表示
            if (!Menu_NowLoading.Instance.isLoading)
            {
                // The loading screen is set up only when it is not already showing, so it is never
                // set up twice.
                Menu_NowLoading.Instance.Setup_NowLoading();
            }

            TutorialManager.Instance.tutorialUIView.colorMask.SetFadeIn(0.0f);

            yield break;
        }

        public BattleUserData GetBattleData()
        {
            ServerDataPool dataPool = ServerDataPool.Instance;
            BattleUserData battleUserData = new BattleUserData();

            UserMyDeckList deckList = dataPool.GetList(ServerDataPool.eDataType.UserMyDeckData) as UserMyDeckList;

            // The pool entry must be a UserMyDeckList; the as-cast gives null for any other type.
            // The deck is shuffled right after it is set.
            battleUserData.SetDeck(deckList.GetDeck(1), false);
            battleUserData.Shuffle();

            // User fields are copied only when the first user entry casts to UserData. The quest
            // IDs below are set in every case.
            UserData user = dataPool.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0) as UserData;

            if(user != null)
            {
                battleUserData.level = user.level;
                battleUserData.name = user.name;
                battleUserData.userId = user.id;
                battleUserData.exp = user.exp;
                battleUserData.iconId = user.icon_id;
            }

            battleUserData.questId = EventID.Value;
            battleUserData.questDetailId = EventDetailID.Value;
            return battleUserData;
        }
    }

    /// <summary>
    /// Each getter returns null, without throwing, when TutorialManager, its tutorial view, or the
    /// in-game controller object is missing.
    /// </summary>
    public static class IngameCustomActionUtil
    {
        /// <summary>
        /// TutorialManager.Instance is read again on every access, so a getter that reads this
        /// property twice performs two lookups.
        /// </summary>
        private static Scramble.InGame.View.TutorialUIView tutorialUIView
        {
            get
            {
                TutorialManager tutorialManager = TutorialManager.Instance;
                return ( tutorialManager != null ) ? tutorialManager.tutorialUIView : null;
            }
        }

        /// <summary>
        /// インゲームコントローラー
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.Controller.InGameController GetIngameController()
        {
            // The controller is found by the exact object name "InGameController", and only if
            // that object is active.
            GameObject gameObj = GameObject.Find( "InGameController" );
            if( gameObj == null )
            {
                return null;
            }

            return gameObj.GetComponent<Scramble.InGame.Controller.InGameController>();
        }

        /// <summary>
        /// チュートリアルの幕
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.View.TutorialColorMaskView GetColorMask()
        {
            return ( tutorialUIView == null ) ? null : tutorialUIView.colorMask;
        }

        /// <summary>
        /// カーソル
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.View.TutorialArrowView GetArrowCursor()
        {
            return ( tutorialUIView == null ) ? null : tutorialUIView.arrowView;
        }

        /// <summary>
        /// タップカーソル
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.View.TutorialCursorView GetTapCursor()
        {
            return ( tutorialUIView == null ) ? null : tutorialUIView.tapCursorView;
        }

        /// <summary>
        /// ドラッグカーソル
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.View.TutorialDragCursorView GetDragCursor()
        {
            return ( tutorialUIView == null ) ? null : tutorialUIView.dragCursorView;
        }

        /// <summary>
        /// 囲うカーソル
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.View.TutorialCursorView GetAttentionCursor()
        {
            return ( tutorialUIView == null ) ? null : tutorialUIView.attentionCursorView;
        }

        /// <summary>
        /// メッセージマネージャー
        /// </summary>
        /// <returns></returns>
        public static MessageManager GetMessageManager( GameObject owner )
        {
            return ( tutorialUIView == null ) ? null : tutorialUIView.messageManager;
        }

        /// <summary>
        /// ムービービュー
        /// </summary>
        /// <returns></returns>
        public static Scramble.InGame.View.TutorialMovieView GetMovieView()
        {
            Scramble.InGame.Controller.InGameController controller = GetIngameController();
            if( controller == null )
            {
                return null;
            }

            // The member name turoialMovie is used as declared on the controller's view manager.
            return controller.viewManager.turoialMovie;
        }
    }
}
