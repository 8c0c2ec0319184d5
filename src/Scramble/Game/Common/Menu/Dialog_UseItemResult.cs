/*
 * Shows the before and after counts of a spent resource with its name and description. Both the
 * close button and the back key run the optional callback before closing.
 */
using UnityEngine;
using System;
using Norberex.BaseSystem.Scene;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_UseItemResult : DialogBase 
	{
		[SerializeField]
		private UnityEngine.UI.Button m_closeButton;
		[SerializeField]
		private UnityEngine.UI.Text m_nameText;
		[SerializeField]
		private UnityEngine.UI.Text m_useText;
		[SerializeField]
		private UnityEngine.UI.Text m_descriptionText;
		[SerializeField]
		private UnityEngine.UI.Text m_nowCountText;
		[SerializeField] 
		private UnityEngine.UI.Text m_nextCountText;

		void Start () 
		{
		}
	
		public void Open(int count, string name, string description, int consumption, Action callback = null)
		{
			m_nowCountText.text = count.ToString();	
			// With a count of 10 and a consumption of 5, the labels read 10 and 5.
			m_nextCountText.text = (count - consumption).ToString();

			// The same name goes into both the title label and the usage label.
			m_nameText.text = m_useText.text = name;
			m_descriptionText.text = description;

			BackEventOptionBase.onTapBack.AddListener(() => {
				if(callback != null) 
				{
					callback();
				}
				OnClose(m_closeButton.gameObject);
			});

			m_closeButton.onClick.AddListener(() => {
				if(callback != null) 
				{
					callback();
				}
				OnClose(m_closeButton.gameObject);
			});

			Init ();
		}
	}
}
