/*
 * Shows a two-choice popup. Open activates it, stores an optional close callback and rewires the
 * right, left and close buttons. Right and left hide the popup and then run their own action,
 * without the close callback. The close button goes through Close, which hides the popup and then
 * runs the stored callback if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Menu_GameEvent : MonoBehaviour
{
		#region SerializeFields

		[SerializeField]
		private Button m_CloseButton;

		[SerializeField]
		private Button m_RightButton;

		[SerializeField]
		private Button m_LeftButton;

		[SerializeField]
		private Animator InOutAnimator;

		/// <summary>
		/// Set on each Open; when it is null, closing runs nothing extra.
		/// </summary>
		private Action m_cbCloseCallBack;

		#endregion SerializeFields

		public void Open (Action cbRightButton, Action cbLeftButton, Action cbCloseCallBack = null)
		{
				gameObject.SetActive (true);
				m_cbCloseCallBack = cbCloseCallBack;
				ButtonCallbackSetup (cbRightButton, cbLeftButton);

		}

		/// <summary>
		/// Listeners from any earlier Open are cleared before the new set is added.
		/// </summary>
		private void ButtonCallbackSetup (Action cbRightButton, Action cbLeftButton)
		{
				m_RightButton.onClick.RemoveAllListeners ();
				m_LeftButton.onClick.RemoveAllListeners ();
				m_CloseButton.onClick.RemoveAllListeners ();

				m_RightButton.onClick.AddListener (() => {
						// Hiding comes first, so the action can call Open again and the popup ends
						// up visible.
						CloseWindow ();
						cbRightButton ();
				});

				m_LeftButton.onClick.AddListener (() => {
						CloseWindow ();
						cbLeftButton ();
				});

				m_CloseButton.onClick.AddListener (() => {
						Close ();
				});

		}

		public void Close ()
		{
				CloseWindow ();
				if (m_cbCloseCallBack != null) {
						m_cbCloseCallBack ();
				}
		}

		private void CloseWindow ()
		{
				gameObject.SetActive (false);
		}
}
