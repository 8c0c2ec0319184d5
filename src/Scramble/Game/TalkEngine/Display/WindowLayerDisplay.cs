/*
 * Owns the talk window instances and shows or hides the whole window layer with a tween.
 * CreateWindow clones a prefab from the inspector list once per name and keeps the clone inactive.
 * ChangeWindow then swaps which clone is current, and message reads through that current window.
 * ShowWindow plays tween 1 or 2, and the shared OnFinishShowWindow handler ends the transition
 * using the stored m_isShow and m_onFinish state.
 */
namespace Scramble.Game.TalkEngine.Display {
    using System.Collections.Generic;
    using UnityEngine;
    public class WindowLayerDisplay : MonoBehaviour {
        public delegate void OnFinishCallback();

        #region フィールドインスペクター表示用
        [SerializeField] YTweenGroup m_tween = null;
        [SerializeField] GameObject m_frontDecorations = null;
        [SerializeField] private List<WindowDisplay> m_windows = null;
        #endregion フィールドインスペクター表示用

        private Dictionary<string, WindowDisplay> m_instanceWindow = new Dictionary<string, WindowDisplay>();

        public WindowDisplay current { get; private set; }
        public MessageDisplay message {
            get { return (current == null) ? null : current.message; }
        }
        private OnFinishCallback m_onFinish;

        private bool m_isShow;

        /// <summary>
        /// ウィンドウのインスタンス作成
        /// 最初に呼び出す
        /// </summary>
        public void CreateWindow(string name) {
            // A name that has already been created is ignored, so callers may request the same
            // window repeatedly and only one clone is made.
            if (m_instanceWindow.ContainsKey(name)) {
                return;
            }
            WindowDisplay org = m_windows.Find(item => item.name == name);
            var instance = Instantiate(org);
            WindowDisplay win = instance.GetComponent<WindowDisplay>();
            // Parenting with worldPositionStays false keeps the clone's prefab-local layout under
            // this layer. The clone stays inactive until ChangeWindow selects it.
            win.cachedTransform.SetParent(transform, false);
            win.cachedGameObject.SetActive(false);
            m_instanceWindow.Add(name, win);
        }

        /// <summary>
        /// ウィンドウ表示非表示
        /// </summary>
        public void ShowWindow(bool show, OnFinishCallback callback) {
            // Asking for the state already reached skips the tween and calls back at once,
            // synchronously.
            if (m_isShow == show) {
                if (callback != null) {
                    callback();
                }
                return;
            }
            m_isShow = show;
            // A new request made before the previous tween ends replaces the stored callback, and
            // OnFinishShowWindow calls the replacement.
            m_onFinish = callback;
            m_tween.TweenStop();
            if (show) {
                // The layer must be active before the show tween plays. When hiding, the layer is
                // deactivated only after tween 2 ends.
                gameObject.SetActive(true);
                m_tween.TweenPlaySelect(1, OnFinishShowWindow);
            }
            else {
                m_tween.TweenPlaySelect(2, OnFinishShowWindow);
            }
        }

        /// <summary>
        /// ウィンドウ切り替え
        /// 切り替えたら前のウィンドウは自動で非表示になる
        /// </summary>
        public void ChangeWindow(string key, Color? color = null) {
            // The key must have gone through CreateWindow first, or the indexer throws
            // KeyNotFoundException.
            WindowDisplay win = m_instanceWindow[key];
            if (win == null) {
                return;
            }
            if (current != null) {
                current.cachedGameObject.SetActive(false);
            }
            current = win;
            current.Setup(color);
            m_frontDecorations.SetActive(current.visibleFrontDecorations);
        }

        /// <summary>
        /// 表示アニメーション終了時
        /// </summary>
        private void OnFinishShowWindow() {
            // m_isShow is read here rather than at tween start, so it reflects the latest
            // ShowWindow request.
            if (!m_isShow) {
                gameObject.SetActive(false);
            }
            if (m_onFinish != null) {
                m_onFinish();
            }
        }

        // Use this for initialization
        void Start() {

        }
    }
}
