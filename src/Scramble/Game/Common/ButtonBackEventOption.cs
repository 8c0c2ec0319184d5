/*
 * Back-key listener that presses its Button. It counts as enabled only while its object is active
 * in the hierarchy and the button is interactable, on top of the base checks.
 */
using UnityEngine;

namespace Scramble.Game.Common
{
    /// <summary>
    /// ButtonBackEventOption
    /// BackEventを受け取ってボタン(UnityEngine.UI.Button)の押下を行う
    /// </summary>
	[RequireComponent(typeof(UnityEngine.UI.Button))]
	public class ButtonBackEventOption : BackEventListenerComponent
	{
		private UnityEngine.UI.Button m_button;

		public override bool isEnabled
		{
			get
			{
				bool result = base.isEnabled;
				if (!cachedGameObject.activeInHierarchy)
				{
					return false;
				}
				if (m_button == null || !m_button.IsInteractable())
				{
					return false;
				}
				return result;
			}
		}

		protected override void Awake()
		{
			base.Awake();

			m_button = GetComponent<UnityEngine.UI.Button>();
		}

		public override bool OnTapBackKey()
		{
			if (!isEnabled)
			{
				return false;
			}

			// The tutorial can suppress the back key, in which case nothing is clicked.
			if (TutorialManager.Instance.IsIgnoreBackKey())
			{
				return false;
			}
			
			// The button is clicked before onTapBack runs, and true is returned whatever the base
			// call reports.
			m_button.onClick.Invoke();
			base.OnTapBackKey();

			return true;
		}
	}
}
