namespace Scramble.Lib.DebugDisp
{
	using UnityEngine;

	/// <summary>
	/// Debug menu panel holding the menu pages; each page closes the menu through its callback.
	/// </summary>
	public class ScrambleDebugMenu : MonoBehaviour
	{
		[SerializeField]
		private ScrambleDebugMenuBase[] m_menus;

		private bool m_isSetup;

		public bool isActive
		{
			get { return gameObject.activeSelf; }
			set
			{
				if (value)
				{
					SetupMenus();
				}
				gameObject.SetActive(value);
			}
		}

		private void SetupMenus()
		{
			if (!m_isSetup)
			{
				m_isSetup = true;
				foreach (var menu in m_menus)
				{
					menu.Setup(() => { isActive = false; });
				}
			}
			foreach (var menu in m_menus)
			{
				menu.ResetMenu();
			}
		}
	}
}
