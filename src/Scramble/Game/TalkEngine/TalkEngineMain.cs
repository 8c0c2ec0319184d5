namespace Scramble.Game.TalkEngine {
    using Scramble.Game.TalkEngine.Command;
    using Scramble.Game.TalkEngine.Data;
    using Scramble.Lib.MathEngine;
    using UnityEngine;
	using Scramble.Game.Sound;

    public class TalkEngineMain : MonoBehaviour {
        public bool LoadScript(string baseFileName) {
            if (string.IsNullOrEmpty(baseFileName)) {
                return false;
            }
            m_pool = TalkEngineDataPool.ReadFromFile(Application.streamingAssetsPath, baseFileName);
            if (m_pool == null) {
                return false;
            }

            AnalyzeData();
            return true;
        }

        /// <summary>
        /// スクリプトを元にしたリソースの読み込み 
        /// </summary>
        public void PreloadResource() {
            m_resourceManager.Preload();
        }

        /// <summary>
        /// エンジンを実行
        /// </summary>
        public void StartEngine(OnEndCallback callback) {
            m_endCallback = callback;
            // Added here and removed in EndEngine, so each start needs a matching end.
            m_displayManager.skipButton.onClick.AddListener(OnSkip);

            Execute();
        }

        private VariableList m_vList;

        private TalkEngineDataPool m_pool;
        private ScriptManager m_scriptManager;
        private TextManager m_textManager;

        private OnEndCallback m_endCallback;

        #region フィールドインスペクター表示用
        [SerializeField]
        private ResourceManager m_resourceManager = null;
        [SerializeField]
        private DisplayManager m_displayManager = null;
        #endregion フィールドインスペクター表示用

        /// <summary>
        /// 解析後の実行用のリソースを作る
        /// </summary>
        private void AnalyzeData() {
            m_vList = new VariableList();
            
            m_scriptManager = new ScriptManager();
            m_scriptManager.SetData(m_pool.scriptDataList);

            m_textManager = new TextManager();
            m_textManager.SetDisplayManagerHandle(m_displayManager);
            m_textManager.SetData(m_pool.textDataList);

            m_resourceManager.SetData(m_pool.resourceDataList);
            
            m_displayManager.Init(m_scriptManager);
            
            m_end = null;
        }

        private EndCommand m_end;
        public delegate void OnEndCallback(int endcode);

        private int m_execCommandNum;
        private int m_finishCommandNum;
        /// <summary>
        /// 実行
        /// </summary>
        private void Execute() {
            m_execCommandNum = 0;
            m_finishCommandNum = 0;
            System.Collections.Generic.List<AbstractCommand> comList = m_scriptManager.GetNextCommands();
            // The script manager always returns at least one command, so this branch is only a
            // guard.
            if (comList == null || comList.Count == 0) {
                // 終了
                m_end = CommandFactory.GetEndCommand("0");
                EndEngine();
                return;
            }
            foreach (AbstractCommand item in comList) {
                // An end command stops the batch; commands ahead of it still finish, and
                // NextCommand ends the engine once m_end is set.
                if (item is EndCommand) {
                    m_end = item as EndCommand;
                    if (comList.Count == 1) {
                        EndEngine();
                    }
                    return;
                }
                item.SetFinishedCallback(OnCommandEnd).Execute(m_textManager, m_resourceManager, m_displayManager);
                // Counted after Execute, so a command that finishes synchronously can have the
                // finish count run ahead until this line catches up.
                ++m_execCommandNum;
            }
        }
        private void OnCommandEnd() {
            ++m_finishCommandNum;
        }

		//スキップ処理
        private void OnSkip() {
            // Ends with code "0" at once, without waiting for running commands.
            m_end = CommandFactory.GetEndCommand("0");
            EndEngine();
			var se = SoundNameList.GetResource( SoundNameList.SE.SKIP );
			Norberex.BaseSystem.Sound.SoundSystem.instance.Play( se, null, 0.0f );
        }

        private void NextCommand() {
            if (m_end == null) {
                // 継続
                Execute();
            }
            else {
                // 終了
                EndEngine();
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        private void EndEngine() {
			//loopのsoundを止めとく
			Norberex.BaseSystem.Sound.SoundSystem.instance.StopAll( true, 0.0f );
            m_resourceManager.Dispose();
            m_displayManager.skipButton.onClick.RemoveListener(OnSkip);

            m_execCommandNum = 0;
            m_finishCommandNum = 0;

            //終了時に与えられた値を返す。
            var code = m_vList.ParseValue(m_end.endcode);
            // The end code can be a variable expression, resolved through the variable list.
            m_endCallback(code);
        }

        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
            // Moves on only once every command started in this batch has called back; zero started
            // means nothing is pending.
            if (0 < m_execCommandNum && m_execCommandNum == m_finishCommandNum) {
                NextCommand();
            }
        }
    }
}
