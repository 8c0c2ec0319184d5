/*
 * Moves the game between additively loaded Unity scenes, arranged as parent scenes with a child
 * screen, and keeps a short back-history. Change strips query-style arguments from the path and
 * starts the TransitScene coroutine. TransitScene validates the target with CheckErrorInfo. It
 * swaps the parent scene through StopScene, ClearMemory and RunScene only when the required parent
 * differs from the loaded one, then replaces the child and records history. RunScene hands the
 * loaded scene's AbstractSceneRoot back through m_tmpRunSceneRoot, and while IsTransition is set,
 * Change and Undo ignore new requests. Awake must run first, since it publishes Instance and
 * creates the history list and the name builder.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Norberex.BaseSystem.AB;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norberex.BaseSystem.Scene
{
    [RequireComponent(typeof(SceneInfoList))]
    public class SceneChanger : MonoBehaviour
    {
        /// <summary>
        /// Each AbstractSceneRoot is cast to this interface with as before these hooks are called,
        /// so every root type must implement it.
        /// </summary>
        protected internal interface IAbstractSceneRootFriend
        {
            /// <summary>
            /// Receives the dictionary passed to Change or Undo, which may be null. RunScene calls
            /// it right after the scene loads and before SetScenePathFriend, so the root's path is
            /// not yet set during this call.
            /// </summary>
            void OnInitFriend(Dictionary<string, object> arg);
            /// <summary>
            /// StopScene yields this enumerator and waits for it to finish before it unloads the
            /// root's Unity scene.
            /// </summary>
            IEnumerator OnTermFriend();
            /// <summary>
            /// Called on the loaded parent root with the child's path and its freshly loaded root;
            /// the next StopScene reaches that child through the parent's Child property.
            /// </summary>
            void OnChangeChildFriend(string changePath, AbstractSceneRoot child);
            void SetScenePathFriend(string path);
        }

        /// <summary>
        /// Only the starting capacity of the reused name builder; longer names still work because
        /// StringBuilder grows.
        /// </summary>
        private const int UNITY_SCENE_NAME_MAX_LENGTH = 200;

        /// <summary>
        /// Each value other than None is reported through SendError, which passes it to the
        /// callback set by SetErrorCallback.
        /// </summary>
        public enum eError
        {
            /// <summary>エラー無し</summary>
            None,
            /// <summary>不正なシーン指定によって発生するエラー</summary>
            InvalidScene,
            /// <summary>非アクティブなシーン指定によって発生するエラー</summary>
            InactiveScene,
            /// <summary>開いているシーンへの遷移指定時に発生するエラー</summary>
            AlreadyStartedScene,
            /// <summary>起動されたシーンにAbstractSceneRootが存在しない時のエラー</summary>
            MissingAbstractSceneRoot,
        }
        
        /// <summary>
        /// Assigned in Awake, so Instance is null until a SceneChanger has woken, and the most
        /// recently woken one wins.
        /// </summary>
        private static SceneChanger m_instance = null;
        public static SceneChanger Instance { get { return m_instance; } }

        /// <summary>
        /// Set true only after CheckErrorInfo accepts a target. It is cleared when TransitScene
        /// finishes or aborts, or by StopChange. While it is true, Change and Undo drop new
        /// requests instead of queueing them.
        /// </summary>
        public bool IsTransition { get; private set; }
        
        private SceneInfoList m_sceneInfoList = null;
        /// <summary>
        /// The uniqueIds of screens reached through Change, oldest first; the last entry is the
        /// screen now shown, and Undo walks back through the list.
        /// </summary>
        private List<int> m_transitionHistoryIds = null;
        /// <summary>
        /// Ids of screens treated as open: PushHistory and Undo's transition add them, while
        /// StopScene and Undo remove them. Read through CurrentSceneIds, which creates the list on
        /// first use.
        /// </summary>
        private List<int> m_currentSceneIds = null;
        /// <summary>
        /// Root of the loaded parent scene; its Child is the root of the loaded child screen, if
        /// there is one.
        /// </summary>
        private AbstractSceneRoot m_nowSceneRoot = null;
        /// <summary>
        /// Path of the screen now shown: the child's path after a child loads, otherwise the
        /// parent's path. CheckErrorInfo rejects a request equal to it.
        /// </summary>
        private string m_activeScenePath = null;
        public string NowActiveScene { get { return m_activeScenePath;  } }
        /// <summary>
        /// Takes the previous value of m_activeScenePath on each transition that gets past
        /// validation; the public setter lets other code overwrite it.
        /// </summary>
        private string m_prevactiveScenePath = null;
        public string PrevActiveScene { get { return m_prevactiveScenePath; } set { m_prevactiveScenePath = value; } }

        private System.Action<eError> m_onErrorCallBack = null;
        /// <summary>
        /// Coroutines cannot return values, so RunScene stores the root it found here and
        /// TransitScene reads it right after yielding to RunScene.
        /// </summary>
        private AbstractSceneRoot m_tmpRunSceneRoot = null;
        private StringBuilder m_unitySceneNameStringBuilder = null;
        /// <summary>
        /// Kept so StopChange can stop the transition that Change or Undo started.
        /// </summary>
        private Coroutine m_changeCoroutine = null;

        #region エディタ実行のための追加コード
        /// <summary>
        /// Inspector value used only by DebugSceneChange as the target path.
        /// </summary>
        public string m_debug_changeScene = "Guild";

        /// <summary>
        /// Passed as the "filename" argument only when m_debug_changeScene equals "ScenarioUtage".
        /// </summary>
        public string m_debug_Scenario = "scenario1-1";

        /// <summary>
        /// Creates the list on first use, so code that reads through this property never sees null,
        /// even before PushHistory first runs.
        /// </summary>
        List<int> CurrentSceneIds
        {
            get {
                if( null == m_currentSceneIds ){
                    m_currentSceneIds = new List<int>();
                }
                return m_currentSceneIds;
            }
        }

        /// <summary>
        /// ContextMenu adds this to the component's context menu in the Unity editor. It goes
        /// through SceneChanger.Instance, which may be a different component from the one clicked.
        /// </summary>
        [ContextMenu("Debug Scene Change")]
        public void DebugSceneChange()
        {
            Dictionary<string,object> arguments = new Dictionary<string, object>();

            if( m_debug_changeScene == "ScenarioUtage" )
            {
                arguments["filename"] = m_debug_Scenario;
            }

            Menu_NowLoading.Instance.Setup_NowLoading();

            SceneChanger.Instance.Change(m_debug_changeScene, arguments);
        }
        #endregion エディタ実行のための追加コード

        #region シーン遷移処理周り
        /// <summary>
        /// シーン遷移を行います。
        /// </summary>
        /// <param name="path">遷移先シーンのPath</param>
        public void Change(string path, Dictionary<string, object> arg = null)
        {
            // Dialogs are cleared before the IsTransition check, so even a request that is dropped
            // closes them.
            ScrambleDialogUtil.ClearAllDialogs();

            if (this.IsTransition)
            {
                return;
            }

            // Splits any query part off path. arg may come back as a new dictionary, or as the
            // caller's own dictionary with keys added.
            arg = this.PreparePathValue(ref path, arg);

            this.m_changeCoroutine = StartCoroutine(this.TransitScene(path, true, arg));
        }

        public void StopChange()
        {
            // Clearing the flag lets the next Change or Undo start; screens the stopped coroutine
            // already loaded or unloaded stay as they are.
            this.IsTransition = false;

            if( null != m_changeCoroutine ){
                StopCoroutine(m_changeCoroutine);
            }
        }

        //　遷移先のパスの中に、追加情報が存在していたら、Dictionaryに格納して、パスの情報を処理しやすいものに変更する
        private Dictionary<string, object> PreparePathValue(ref string path, Dictionary<string, object> arg)
        {
            // Example: "A/B?id=3&flag" becomes path "A/B" with arg["id"] = "3" and arg["flag"] =
            // null. A path without '?' returns arg unchanged, which may be null.
            if (false == path.Contains("?"))
            {
                return arg;
            }
            // Keys from the query overwrite keys of the same name already in the caller's
            // dictionary, which is changed in place.
            if( arg == null ) arg = new Dictionary<string, object>();
            
            // Only the text between the first and second '?' is parsed: for "A?x=1?y=2" the "y=2"
            // part is ignored.
            var splitPaths = path.Split('?');
            path           = splitPaths[0];

            var arguments = splitPaths[1].Split('&');
            for (int i = 0; i < arguments.Length; i++)
            {                
                // A segment with more than one '=', such as "k=a=b", is skipped. An empty segment,
                // as from a trailing '&', stores a null value under the empty key.
                var argment = arguments[i].Split('=');
                switch (argment.Length)
                {
                    case 1:
                        arg[argment[0]] = null;
                        break;
                    case 2:
                        arg[argment[0]] = argment[1];
                        break;
                    default:
                        continue;
                }
            }
            return arg;
        }

        /// <summary>
        /// 過去に開いた画面への遷移についての情報をクリアします
        /// </summary>
        public void ClearHistory()
        {
            // The list is null only before Awake. CurrentSceneIds is not touched, so open screens
            // stay tracked.
            if (null == this.m_transitionHistoryIds)
            {
                return;
            }

            this.m_transitionHistoryIds.Clear();
        }

        /// <summary>
        /// 過去に開いた画面への遷移についての情報を保存します。
        /// 遷移スタックの上限は10に設定しています。
        /// </summary>
        /// <param name="path">遷移先のシーンパス</param>
        public void PushHistory(string path)
        {
            // Pushing does nothing before Awake has run.
            if (null == this.m_transitionHistoryIds ||
                null == this.m_sceneInfoList)
            {
                return;
            }

            var info = this.m_sceneInfoList.GetSceneInfoAtPath(path);
            // Paths that SceneInfoList does not know are not recorded.
            if (null == info)
            {
                return;
            }

            this.m_transitionHistoryIds.Add(info.uniqueId);

            // 上限が増えすぎてパフォーマンスが落ちないように保存上限数を持たせておく
            if (this.m_transitionHistoryIds.Count >= SceneSystemConfigs.TRANSITION_HISTORY_STACK_COUNT)
            {
                // The trim runs after the add, so with a cap of 10 the list holds at most 9 ids
                // after a push: the push that brings it to 10 removes the oldest at once.
                this.m_transitionHistoryIds.RemoveAt(0);
            }

            // CurrentSceneIds gets the same id but has no cap.
            this.CurrentSceneIds.Add(info.uniqueId);
        }
        /// <summary>
        /// Path of the screen shown before the current one: with history ids [3, 7, 9] it returns
        /// the path for id 7. Fewer than two entries, or an unknown id, give an empty string.
        /// </summary>
        public string latestScenePath
        {
            get {
                if( null == m_transitionHistoryIds ||
                    m_transitionHistoryIds.Count < 2 ||
                    null == m_sceneInfoList)
                {
                    return string.Empty;
                }

                // 今戻った画面が履歴情報の先に存在しているので、2つ前を参照するようにする
                var id = m_transitionHistoryIds[m_transitionHistoryIds.Count-2];
                var info = m_sceneInfoList.GetSceneInfoAtId(id);
                if (null == info)
                {
                    return string.Empty;
                }
                return info.scenePath;
            }
        }
        /// <summary>
        /// Joins the paths of CurrentSceneIds with '|', e.g. "A|A/B"; a single id missing from
        /// SceneInfoList makes the whole result empty.
        /// </summary>
        public string currentScenePathes
        {
            get {
                // Reading CurrentSceneIds here creates the list when needed, so the direct reads
                // of m_currentSceneIds below see a non-null list.
                if( null == CurrentSceneIds ||
                    null == m_sceneInfoList)
                {
                    return string.Empty;
                }
                
                string ret = string.Empty;

                for( int i = 0; i < m_currentSceneIds.Count; ++i ){
                    var id = m_currentSceneIds[i];
                    var info = m_sceneInfoList.GetSceneInfoAtId(id);
                    if (null == info)
                    {
                        return string.Empty;
                    }
                    ret += info.scenePath;

                    if( i != m_currentSceneIds.Count-1 ){
                        ret += "|";
                    }
                }
                                
                return ret;
            }
        }

        /// <summary>
        /// 1つ前に開いていた画面に戻るようにします。
        /// </summary>
        public void Undo(Dictionary<string, object> arg = null )
        {
            if (this.IsTransition)
            {
                return;
            }

            // 戻っているのでその情報を削除し、戻る先の画面を取得する
            int historyNum = this.m_transitionHistoryIds.Count;
            if (0 < historyNum)
            {
                // Drops the current screen from both lists before the target is validated, so a
                // back step that TransitScene rejects still loses this entry.
                this.m_transitionHistoryIds.RemoveAt(historyNum - 1);
                
                if( this.CurrentSceneIds.Count > 0 ){
                    this.CurrentSceneIds.RemoveAt(this.CurrentSceneIds.Count - 1);
                }
            }
            // historyNum still holds the count from before the removal. With one entry the list is
            // now empty and there is nothing to go back to, so Undo stops after clearing it.
            if (historyNum <= 1)
            {
                return;
            }
            historyNum = this.m_transitionHistoryIds.Count;

            // 1つ前の画面に遷移する
            int id = this.m_transitionHistoryIds[historyNum - 1];
            string path = this.m_sceneInfoList.GetSceneInfoAtId(id).scenePath;
            this.m_changeCoroutine = StartCoroutine(this.TransitScene(path, false, arg));
        }

        /// <summary>
        /// Holds a single callback: a new call replaces the previous one, and null stops
        /// notifications.
        /// </summary>
        public void SetErrorCallback(System.Action<eError> callback)
        {
            this.m_onErrorCallBack = callback;
        }
        #endregion シーン遷移処理周り

        #region クラス内部で利用する処理
        private void Awake()
        {
            m_instance = this;
            this.m_sceneInfoList = GetComponent<SceneInfoList>();
            // The history capacity matches the trim limit used in PushHistory.
            this.m_transitionHistoryIds = new List<int>(SceneSystemConfigs.TRANSITION_HISTORY_STACK_COUNT);
            this.m_unitySceneNameStringBuilder = new StringBuilder(UNITY_SCENE_NAME_MAX_LENGTH);
            
            // デフォルトで開いている画面が存在している時に利用するために初期化しておく
            this.m_activeScenePath = null;
        }

        /// <summary>
        /// Runs one transition: validate, reload the parent only if the required parent differs
        /// from the loaded root, replace the child, then record history. isSaveLog is true for
        /// Change and false for Undo.
        /// </summary>
        private IEnumerator TransitScene(string path, bool isSaveLog, Dictionary<string, object> arg)
        {
            // 指定されたパスに対応するシーン情報を取得し、エラーログを吐く
            var nowSceneInfo = this.m_sceneInfoList.GetSceneInfoAtPath(path);
            // Validation runs before IsTransition is set, so a rejected request leaves the flag
            // false and loads or unloads nothing.
            if (false == this.CheckErrorInfo(nowSceneInfo, path))
            {
                yield break;
            }

            this.IsTransition = true;
            // Cleared so that the null check after the parent's RunScene means this transition got
            // no root back.
            this.m_tmpRunSceneRoot = null;

            // 現在のSceneRootチェック
            bool isChangeParent = false;
            // Example: a request for "A/B" needs parent "A"; a request for "A", whose parentPath
            // is empty, needs "A" itself.
            string nowRequestParentPath = nowSceneInfo.parentPath;

            // 親画面の場合は空文字が入っているのでパスそのものを採用する
            if (string.Empty == nowRequestParentPath)
            {
                nowRequestParentPath = nowSceneInfo.scenePath;
            }

            bool isValidRoot = (null != this.m_nowSceneRoot);
            // The parent counts as already loaded only when the current root's ScenePath equals
            // the required parent path exactly.
            bool isAlreadyWakeRoot = isValidRoot ? this.m_nowSceneRoot.ScenePath == nowRequestParentPath : false;
            
            if (false == isValidRoot || false == isAlreadyWakeRoot)
            {
                if (isValidRoot)
                {
                    // isChangeParent stays false when no root existed, so the child-clearing block
                    // below also runs on a first load.
                    isChangeParent = true;
                    // Stopping the root also stops its child first, since StopScene recurses
                    // through Child.
                    yield return this.StopScene(this.m_nowSceneRoot);
                }

                // Memory is released only when the parent changes, between the old parent's unload
                // and the new parent's load; switching children skips this step.
                yield return ClearMemory();

                // 親画面系の更新を行う
                yield return this.RunScene(nowRequestParentPath, arg);
                // m_activeScenePath moves to the parent path even if the load below turns out to
                // have no root.
                m_prevactiveScenePath = m_activeScenePath;
                this.m_activeScenePath = nowRequestParentPath;
                // Without a root the transition ends here, with the flag cleared and the history
                // untouched.
                if (null == this.m_tmpRunSceneRoot)
                {
                    this.IsTransition = false;
                    yield break;
                }
                this.m_nowSceneRoot = this.m_tmpRunSceneRoot;
            }

            // 親は変わっていないので子の更新
            if (false == isChangeParent)
            {
                // 子画面系の更新を行う
                if (null != this.m_nowSceneRoot.Child)
                {
                    // Covers two cases: the same parent stays loaded and its old child is stopped,
                    // or the parent was just loaded for the first time and its Child is checked as
                    // well.
                    yield return this.StopScene(this.m_nowSceneRoot.Child);
                }

                // On a first load, m_activeScenePath was already set to the parent above, so
                // PrevActiveScene ends up equal to the new parent path.
                m_prevactiveScenePath = m_activeScenePath;

                // 現在シーンの表示状態をもとに現在画面の情報を更新
                this.m_activeScenePath = nowRequestParentPath;
            }

            // 現在表示中の画面パスを参照し、管理領域に報告する
            if (string.Empty != nowSceneInfo.parentPath)
            {
                // A non-empty parentPath means a child was requested; it loads next to the parent
                // and becomes the active screen. A request for the parent itself leaves no child
                // loaded, e.g. going from "A/B" to "A".
                yield return this.RunScene(nowSceneInfo.scenePath, arg);
                if (null == this.m_tmpRunSceneRoot)
                {
                    this.IsTransition = false;
                    yield break;
                }
                // The active path changes to the child's own path only after the child's root is
                // found; the parent root is then told about the child.
                this.m_activeScenePath = nowSceneInfo.scenePath;
                (this.m_nowSceneRoot as IAbstractSceneRootFriend).OnChangeChildFriend(this.m_activeScenePath, this.m_tmpRunSceneRoot);
            }

            if (isSaveLog)
            {
                // On success m_activeScenePath equals the requested path, so Change pushes the
                // requested screen.
                this.PushHistory(this.m_activeScenePath);
            }
            else if (false == this.CurrentSceneIds.Contains(nowSceneInfo.uniqueId))
            {
                // Going back does not push history, so the reopened screen's id is recorded here.
                this.CurrentSceneIds.Add(nowSceneInfo.uniqueId);
            }

            // Cleared so the next transition does not start with this transition's root.
            this.m_tmpRunSceneRoot = null;
            this.IsTransition = false;
        }

        private IEnumerator RunScene(string path, Dictionary<string, object> arg)
        {
            // For path "A/B" the name is "Scenes/A/B".
            var rawSceneName = this.GenerateUnitySceneName(path);

            AsyncOperation asyncOp = null;
			// Once AssetManager exists and has started, the lowercased name goes to its loader.
			// Otherwise, or when that loader returns null, the scene loads additively through
			// SceneManager.
			if(null != AssetManager.Instance && AssetManager.Instance.isStarted){
                string assetName = rawSceneName.ToLower();
                asyncOp = AssetManager.Instance.LoadLevelAsync(assetName, true);
            } 
            if(null == asyncOp) {
                asyncOp = SceneManager.LoadSceneAsync(rawSceneName, LoadSceneMode.Additive);
            }
            
            // With no operation, RunScene ends without touching m_tmpRunSceneRoot or reporting an
            // error.
            if (null == asyncOp)
            {
                yield break;
            }

            // Polled once per frame until the load completes.
            while (false == asyncOp.isDone)
            {
                yield return null;
            }

            // Runs after every load while AssetManager exists, including loads that went through
            // SceneManager.
            if(null != AssetManager.Instance){
                AssetManager.Instance.UnloadLevelAssetBundle();
            }

            // If the lookup by name gives an invalid scene, the asset path is tried instead, e.g.
            // "Assets/Scenes/A/B.unity".
            var scene = SceneManager.GetSceneByName(rawSceneName);
            if (false == scene.IsValid())
            {
                var loadPath = "Assets/" + rawSceneName + ".unity";
                scene = SceneManager.GetSceneByPath(loadPath);
            }

            // シーン情報からMonoBehaviourを取得
            var rootGameObjets = scene.GetRootGameObjects();
            AbstractSceneRoot sceneRoot = null;

            foreach (var rootGameObjet in rootGameObjets)
            {
                sceneRoot = rootGameObjet.GetComponent<AbstractSceneRoot>();
                if (null != sceneRoot)
                {
                    break;
                }
            }

            // A scene without a root stays loaded; the error goes to the callback and
            // m_tmpRunSceneRoot is not changed.
            if (null == sceneRoot)
            {
                this.SendError(eError.MissingAbstractSceneRoot, path);
            }
            else
            {
                // Init runs before the path is set, and the root is handed to TransitScene only
                // after both calls.
                var friend = sceneRoot as IAbstractSceneRootFriend;
                friend.OnInitFriend(arg);
                friend.SetScenePathFriend(path);
                this.m_tmpRunSceneRoot = sceneRoot;
            }
        }

        /// <summary>
        /// Unloads depth-first: a scene's child, and that child's own child, are stopped before the
        /// scene itself. Each root's OnTermFriend finishes before its Unity scene is unloaded.
        /// </summary>
        private IEnumerator StopScene(AbstractSceneRoot scene)
        {
            if (null == scene)
            {
                yield break;
            }

            if (null != scene.Child)
            {
                yield return this.StopScene(scene.Child);
            }

            yield return (scene as IAbstractSceneRootFriend).OnTermFriend();

            // The unload uses the same built name as RunScene, e.g. "Scenes/A/B".
            var path = this.GenerateUnitySceneName(scene.ScenePath);
            var unloadSceneOp = SceneManager.UnloadSceneAsync(path);
            while (false == unloadSceneOp.isDone)
            {
                yield return null;
            }

            var nowSceneInfo = this.m_sceneInfoList.GetSceneInfoAtPath(scene.ScenePath);
            if( null != nowSceneInfo ){
                // IndexOf finds only the first matching id, so just one entry is removed per
                // stopped scene.
                var index = this.CurrentSceneIds.IndexOf( nowSceneInfo.uniqueId );
                if (index >= 0)
                {
                    this.CurrentSceneIds.RemoveAt(index);
                }
            }
        }

        private void SendError(eError error, string path)
        {
            // Each error maps to a message for LogWarning, and None has no case. The callback then
            // gets the error whatever its value.
            switch (error)
            {
                case eError.InvalidScene:
                    this.LogWarning("遷移指定されたシーンが不正です", path);
                    break;
                case eError.InactiveScene:
                    this.LogWarning("遷移指定されたシーンが非アクティブです", path);
                    break;
                case eError.AlreadyStartedScene :
                    this.LogWarning("遷移指定されたシーンは既に起動済みです", path);
                    break;
                case eError.MissingAbstractSceneRoot:
                    this.LogWarning("起動されたシーンにAbstractSceneRootが存在しません。", path);
                    break;
            }

            if (null != this.m_onErrorCallBack)
            {
                this.m_onErrorCallBack(error);
            }
        }

        /// <summary>
        /// Checks run in order and the first failure is reported: unknown path, disabled entry,
        /// then a request equal to the active path. A request for a parent while its child is shown
        /// passes, because the active path is then the child's.
        /// </summary>
        private bool CheckErrorInfo(SceneInfoList.SceneInfo info, string path)
        {
            // 該当するパスの情報が見つからなかったのでエラー
            if (null == info)
            {   
                this.SendError(eError.InvalidScene, path);
                return false;
            }

            // 無効な表示などは出力しない
            if (false == info.isEnabled)
            {
                this.SendError(eError.InactiveScene, path);
                return false;
            }

            // 開いている画面と同じを操作するとエラー
            if (this.m_activeScenePath == path)
            {
                this.SendError(eError.AlreadyStartedScene, path);
                return false;
            }

            return true;
        }

        private void LogWarning(string txt, string path)
        {
        }


        private string GenerateUnitySceneName(string path)
        {
            // The shared builder is emptied and refilled on each call. ToString returns a new
            // string, so later calls do not change earlier results.
            this.m_unitySceneNameStringBuilder.Remove(0, this.m_unitySceneNameStringBuilder.Length);
            this.m_unitySceneNameStringBuilder.Append(SceneSystemConfigs.SCENES_FOLDER_PATH);
            this.m_unitySceneNameStringBuilder.Append("/");
            this.m_unitySceneNameStringBuilder.Append(path);
            return this.m_unitySceneNameStringBuilder.ToString();
        }
        /// <summary>
        /// Called only on parent changes. It clears AssetManager's cache, waits a frame, waits for
        /// Resources.UnloadUnusedAssets to finish, then forces a garbage collection.
        /// </summary>
        private IEnumerator ClearMemory(){
            if (null != AssetManager.Instance)
            {
                AssetManager.Instance.ClearCacheAssets();
            }
            yield return null;
            var async = Resources.UnloadUnusedAssets();
            while (!async.isDone) {
                yield return null;
            }
            System.GC.Collect();
            yield break;
        }
        #endregion クラス内部で利用する処理
    }
}
