/*
 * Shows license text by splitting a TextAsset into sections and placing one cloned Text per
 * section in a scroll rect.
 */
using UnityEngine;
using System.Collections.Generic;
using CommonLib.UI.UGUILibrary;

namespace Scramble.Game.Common.Menu
{
	public class Dialog_RightsExpression : DialogBase 
	{
        [SerializeField]
        private UnityEngine.UI.Button m_closeButton;
		[SerializeField]
		private UnityEngine.UI.Text m_text;
		[SerializeField]
		private Scramble.Lib.UGUI.UGUIScrollRect m_scrollRect;
		[SerializeField] 
		private TextAsset m_lisenceTextAsset;

		private List<GameObject> m_textObjList = new List<GameObject>();

		void Start () 
		{
		}

		public void Open()
		{
			m_closeButton.onClick.AddListener(() => OnClose(m_closeButton.gameObject));

			// テキスト作成
			var index = 0;
			var currentIndex = 0;
			// A section runs from currentIndex up to the next blank line followed by "-", and that
			// separator starts the next chunk. Searching from currentIndex + 1 stops a match at
			// currentIndex from repeating. For example, "A\r\n\r\n-B" gives "A" and then
			// "\r\n\r\n-B". When no separator remains, index becomes -1, the rest is taken, and
			// the loop ends.
			while(0 <= index)
			{
				currentIndex = index;

				// 次の項目の開始位置
				index = m_lisenceTextAsset.text.IndexOf("\r\n\r\n-", currentIndex + 1);

				string text = string.Empty;
				if(index < 0) 
				{
					text = m_lisenceTextAsset.text.Substring(currentIndex, m_lisenceTextAsset.text.Length - currentIndex); 
				} 
				else 
				{
					text = m_lisenceTextAsset.text.Substring(currentIndex, index - currentIndex);
				}

				var textObj = GameObject.Instantiate(m_text.gameObject) as GameObject;
				m_scrollRect.Add(textObj);
				// Keeps references to the clones alongside the scroll rect's copy.
				m_textObjList.Add(textObj);
				var textLabel = textObj.GetComponent<UnityEngine.UI.Text>();
				textLabel.text = text;
			}

			Init();
		}
	}
}
