// Stands in for Utage's UI side: message windows, the GUI objects the scenario switches, the novel text component.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
	public class AdvMessageWindow
	{
		public AdvMessageWindow(string name) { Name = name; }

		public string Name { get; private set; }
		public bool IsActive { get; private set; } = true;

		public void ChangeActive(bool isActive) { IsActive = isActive; }
	}

	public class AdvMessageWindowManager
	{
		public Dictionary<string, AdvMessageWindow> AllWindows { get; } = new Dictionary<string, AdvMessageWindow>();

		public AdvMessageWindow FindWindow(string name)
		{
			AdvMessageWindow window;
			return AllWindows.TryGetValue(name, out window) ? window : null;
		}
	}

	// A UI object the scenario shows or hides by name.
	public class AdvGuiBase
	{
		public GameObject Target { get; private set; }

		public void SetActive(bool isActive) { Target.SetActive(isActive); }
	}

	public class AdvGuiManager
	{
		public Dictionary<string, AdvGuiBase> Objects { get; } = new Dictionary<string, AdvGuiBase>();

		public bool TryGet(string name, out AdvGuiBase gui) { return Objects.TryGetValue(name, out gui); }
	}

	public class AdvUiManager
	{
		public AdvGuiManager GuiManager { get; } = new AdvGuiManager();
	}

	// Text with Utage's tags; a tapped link area hands its argument to the listener.
	public class UguiNovelText : Text
	{
	}

	public class UguiNovelTextHitArea
	{
		public string Arg { get; private set; }
	}
}
