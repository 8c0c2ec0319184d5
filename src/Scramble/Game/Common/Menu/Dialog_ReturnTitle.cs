/*
 * Confirmation for returning to the title. No only closes the dialog, while Yes stops the bgm
 * sound group, closes, and switches to the EntryPoint scene once the close has completed.
 */
using UnityEngine;
using Norberex.BaseSystem.Scene;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_ReturnTitle : DialogBase 
	{
		[SerializeField]
		private UnityEngine.UI.Button m_noButton;
		[SerializeField] 
		private UnityEngine.UI.Button m_yesButton;

		void Start () 
		{
		}

		public void Open()
		{
			m_noButton.onClick.AddListener(() => OnClose(m_noButton.gameObject));
			m_yesButton.onClick.AddListener(OnReturnTitle);

			Init();
		}

		private void OnReturnTitle() 
		{
			SoundSystem.instance.StopGroup("bgm", true );
			// This is assigned before OnClose so that the scene change runs only after the close
			// finishes.
			OnCloseCompleteCallback = () => SceneChanger.Instance.Change("EntryPoint", null);
			OnClose(m_yesButton.gameObject);
		}
	}
}
