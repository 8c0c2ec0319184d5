// Stands in for Utage's scenario engine (AdvEngine): boots from chapter data and plays a label's commands on the frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
	public abstract class AdvCustomCommandManager : MonoBehaviour
	{
		// Called when the engine boots: the place to hook AdvCommandParser.OnCreateCustomCommandFromID.
		public abstract void OnBootInit();
		public abstract void OnClear();
	}

	// The scenario sheets of one chapter.
	public class AdvChapterData : ScriptableObject
	{
		public List<StringGrid> DataList { get; } = new List<StringGrid>();
	}

	public class AdvImportScenarios : ScriptableObject
	{
		public List<AdvChapterData> Chapters { get; } = new List<AdvChapterData>();

		public void AddChapter(AdvChapterData chapter) { Chapters.Add(chapter); }
	}

	public class AdvScenarioPageData
	{
		public List<StringGridRow> Rows { get; } = new List<StringGridRow>();
	}

	// The rows from a "*label" row to the next label, kept as one page.
	public class AdvScenarioLabelData
	{
		public AdvScenarioLabelData(string name) { Name = name; }

		public string Name { get; private set; }
		public AdvScenarioPageData Page { get; } = new AdvScenarioPageData();

		public AdvScenarioPageData GetPageData(int page) { return page == 0 ? Page : null; }
	}

	public class AdvDataManager
	{
		readonly Dictionary<string, AdvScenarioLabelData> m_labels = new Dictionary<string, AdvScenarioLabelData>();

		public AdvSettingDataManager SettingDataManager { get; } = new AdvSettingDataManager();

		internal void BootInit(AdvImportScenarios scenarios)
		{
			m_labels.Clear();
			foreach (var chapter in scenarios.Chapters)
			{
				foreach (var grid in chapter.DataList)
				{
					AdvScenarioLabelData label = null;
					for (int i = 1; i < grid.Rows.Count; i++)
					{
						StringGridRow row = grid.Rows[i];
						string command = row.ParseCellOptional(AdvColumnName.Command.QuickToString(), string.Empty);
						if (command.StartsWith("*"))
						{
							label = new AdvScenarioLabelData(command.Substring(1));
							m_labels[label.Name] = label;
						}
						else if (label != null && !row.IsEmpty)
						{
							label.Page.Rows.Add(row);
						}
					}
				}
			}
		}

		public AdvScenarioLabelData FindScenarioLabelData(string label)
		{
			AdvScenarioLabelData data;
			return m_labels.TryGetValue(label, out data) ? data : null;
		}

		// No asset files are loaded ahead by the stand-in.
		public HashSet<AssetFile> MakePreloadFileList(string label, int page, int maxFilePreload, int preloadDeep)
		{
			return new HashSet<AssetFile>();
		}
	}

	public class AdvScenarioThread
	{
	}

	public class AdvConfigSaveData
	{
		public float bgmVolume = 1f;
		public float voiceVolume = 1f;
		public float seVolume = 1f;
	}

	public class AdvConfig
	{
		public AdvConfigSaveData DefaultData { get; } = new AdvConfigSaveData();
		public float BgmVolume { get; set; } = 1f;
		public float VoiceVolume { get; set; } = 1f;
		public float SeVolume { get; set; } = 1f;
		public float AmbienceVolume { get; set; } = 1f;
		public float SkipSpped { get; set; } = 1f;
	}

	// The page being shown: the speaking character, and skip timing.
	public class AdvPage
	{
		readonly AdvEngine m_engine;

		internal AdvPage(AdvEngine engine) { m_engine = engine; }

		public bool IsSkip { get; set; }
		public AdvCharacterInfo CharacterInfo { get; set; }
		public string CharacterLabel { get { return CharacterInfo == null ? string.Empty : CharacterInfo.Label; } }
		public string NameText { get { return CharacterInfo == null ? string.Empty : CharacterInfo.NameText; } }

		public bool CheckSkip() { return IsSkip; }
		public float SkippedSpeed { get { return CheckSkip() ? m_engine.Config.SkipSpped : 1f; } }
		public float ToSkippedTime(float time) { return time / SkippedSpeed; }
	}

	public class AdvEngine : MonoBehaviour
	{
		AdvGraphicManager m_graphicManager;
		AdvPage m_page;
		AdvScenarioPageData m_playing;
		int m_nextRow;
		AdvCommand m_waiting;

		public AdvDataManager DataManager { get; } = new AdvDataManager();
		public AdvConfig Config { get; } = new AdvConfig();
		public AdvMessageWindowManager MessageWindowManager { get; } = new AdvMessageWindowManager();
		public AdvUiManager UiManager { get; } = new AdvUiManager();
		public AdvScenarioThread MainThread { get; } = new AdvScenarioThread();
		public AdvGraphicManager GraphicManager { get { return m_graphicManager ?? (m_graphicManager = new AdvGraphicManager(this)); } }
		public AdvPage Page { get { return m_page ?? (m_page = new AdvPage(this)); } }

		// The game's movie player for scenario movies (its own component, so typed at run time).
		public dynamic MovieManager { get; set; }

		public bool IsWaitBootLoading { get; private set; }
		public bool IsEndScenario { get { return m_playing == null; } }

		// Boots the custom command managers under the engine, then reads the chapters' labels.
		public void BootFromExportData(AdvImportScenarios scenarios, string resourceDir)
		{
			IsWaitBootLoading = true;
			foreach (var manager in GetComponentsInChildren<AdvCustomCommandManager>(true))
			{
				manager.OnBootInit();
			}
			DataManager.BootInit(scenarios);
			IsWaitBootLoading = false;
		}

		public void StartGame(string label)
		{
			AdvScenarioLabelData data = DataManager.FindScenarioLabelData(label);
			if (data == null)
			{
				Debug.LogError("Not found scenario label " + label);
				return;
			}
			m_playing = data.GetPageData(0);
			m_nextRow = 0;
			m_waiting = null;
		}

		public void EndScenario()
		{
			m_playing = null;
			m_waiting = null;
		}

		// Runs commands until one must be waited on; the next frame asks it again.
		void Update()
		{
			while (m_playing != null)
			{
				if (m_waiting != null)
				{
					if (m_waiting.Wait(this)) return;
					m_waiting = null;
				}
				if (m_nextRow >= m_playing.Rows.Count)
				{
					m_playing = null;
					return;
				}
				AdvCommand command = AdvCommandParser.CreateCommand(m_playing.Rows[m_nextRow++], DataManager.SettingDataManager);
				if (command == null) continue;
				command.DoCommand(this);
				m_waiting = command;
			}
		}
	}
}
