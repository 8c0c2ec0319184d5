/*
 * Holds the tutorial overlay's mask, arrow, message manager and cursor views and hides them
 * together.
 */
using UnityEngine;
namespace Scramble.InGame.View
{
	public class TutorialUIView : MonoBehaviour {
		/// <summary>
		/// Each reference is assigned in the Unity inspector and exposed through a read-only
		/// property.
		/// </summary>
		[SerializeField]
		private TutorialColorMaskView m_colorMask;
		[SerializeField]
		private TutorialArrowView m_arrowView;
		[SerializeField]
		private MessageManager m_messageManager;
		[SerializeField]
		private TutorialCursorView m_attentionCursorView;
		[SerializeField]
		private TutorialCursorView m_tapCursorView;
		[SerializeField]
		private TutorialDragCursorView m_dragCrusorView;

		public TutorialColorMaskView colorMask
		{
			get { return m_colorMask; }
		}

		public TutorialArrowView arrowView
		{
			get { return m_arrowView; }
		}

		public MessageManager messageManager
		{
			get { return m_messageManager; }
		}

		public TutorialCursorView attentionCursorView
		{
			get { return m_attentionCursorView; }
		}

		public TutorialCursorView tapCursorView
		{
			get { return m_tapCursorView; }
		}

		public TutorialDragCursorView dragCursorView
		{
			get { return m_dragCrusorView; }
		}

		public void Close()
		{
			colorMask.SetFadeIn(0f);
			arrowView.SetDisp(false);
			attentionCursorView.SetDisp(false);
			tapCursorView.SetDisp(false);
			dragCursorView.SetDisp(false);
			// Closes the message at once, as well as hiding every overlay view.
			messageManager.CloseMessageImmediate();
		}

		/// <summary>
		/// Hides the same views as Close but leaves the message manager untouched.
		/// </summary>
		public void CloseEndGame()
		{
			colorMask.SetFadeIn(0f);
			arrowView.SetDisp(false);
			attentionCursorView.SetDisp(false);
			tapCursorView.SetDisp(false);
			dragCursorView.SetDisp(false);
		}
	}
}
