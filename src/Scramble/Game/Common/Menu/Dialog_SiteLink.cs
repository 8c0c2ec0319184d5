/*
 * Links dialog: two buttons open configured web addresses with Application.OpenURL, and a close
 * button dismisses it. The address fields are serialized, so inspector values take precedence.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_SiteLink : DialogBase 
	{
		[SerializeField]
		private UnityEngine.UI.Button m_closeButton;
		[SerializeField]
		private string m_officialsiteURL = "http://special.official-site.example/game";
		[SerializeField]
		private UnityEngine.UI.Button m_officialsiteButton;
		[SerializeField]
		private string m_twitterURL = "https://twitter.com/example_game";
		[SerializeField] 
		private UnityEngine.UI.Button m_twitterButton;

		void Start () 
		{
		}

		public void Open()
		{
			m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));

			m_officialsiteButton.onClick.AddListener( () => {
				Application.OpenURL(m_officialsiteURL);
			});

			m_twitterButton.onClick.AddListener(() => {
				Application.OpenURL(m_twitterURL);
			});

			Init();
		}
	}
}
