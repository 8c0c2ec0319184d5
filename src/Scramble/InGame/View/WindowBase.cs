/*
 * Base for in-game windows that open and close by scaling through a YTweenScale. Subclasses
 * implement the left and right button handlers and may override the open, close and data hooks.
 */
using UnityEngine;

namespace Scramble.InGame.View
{
	public abstract class WindowBase : MonoBehaviour
	{
		protected WindowBase m_windowBase;
        [SerializeField]
        protected YTweenScale m_tweenScale;
		
		/// <summary>
		/// 左ボタンが叩かれた
		/// </summary>
		public abstract void OnTapLeftButton();
		
		/// <summary>
		/// 右ボタンが叩かれた
		/// </summary>
		public abstract void OnTapRightButton();
        
		/// <summary>
		/// ウィンドウを開く
		/// </summary>
        public virtual void OpenWindow(WindowBase prevWindow = null)
        {
            // Opening from another window closes that window first, so its shrink starts before
            // this window's delayed grow.
            if (prevWindow != null)
            {
                prevWindow.CloseWindow();
            }

            m_tweenScale.From = Vector3.zero;
            m_tweenScale.To = Vector3.one;
            m_tweenScale.delay = 0.3f;

            m_tweenScale.ResetTween();
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public virtual void CloseWindow()
        {
            m_tweenScale.From = Vector3.one;
            m_tweenScale.To = Vector3.zero;
            m_tweenScale.delay = 0.0f;

            m_tweenScale.ResetTween();
        }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        protected virtual void SetData() { }
	}
}
