/*
 * Runs one talk-engine script as a scene and then changes scene. OnSetArg stores the incoming
 * arguments. OnInit hides the menus, then loads and starts the script. The engine's end callback
 * sets a flag, and Update then builds the next scene's arguments and calls SceneChanger. OnTerm
 * picks the loading tips shown while leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Norberex.BaseSystem;
using Norberex.BaseSystem.Scene;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.TalkEngine;

public class SceneRoot_Scenario : AbstractSceneRoot
{
#region delegate
#endregion

#region inspector
	// エンジンの参照（変更しない）
	[SpaceAttribute(5)][HeaderAttribute("エンジンの参照（変更しない）")]
	[SerializeField] private TalkEngineMain m_talkEngine;

	// 実行するスクリプトのファイル名
	[HeaderAttribute("実行するスクリプトのファイル名")]
	[SerializeField] private string m_fileName = string.Empty;
#endregion

#region property
	string m_sceneName;

	// レイド用
	BattleUserData m_lastSelectBattleUserData;

	bool m_isFinish;

	// フェードを開始するか？
	bool  m_fadeStart;

	int m_lastSelectWorldId;
	int m_lastSelectAreaId;
	int m_lastSelectChapterId;

	string m_btlMode;
	string m_shortCutTarget;

	int m_storyViewId;
	/// <summary>
	/// Passed on to Home untouched, whatever its type.
	/// </summary>
	object m_storyViewPosition;

    object m_scenarioPlayMakerEvent;

    /// <summary>
    /// Arguments forwarded to the next scene; GetSceneArgs adds its own entries to this same
    /// dictionary.
    /// </summary>
    private Dictionary< string, object > m_nextArg = new Dictionary<string, object>();
#endregion

#region event
	protected override void OnInit()
	{
		// フッタ状態設定
		Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);
		// ヘッダ設定
		Menu_Header.Instance.SetActive(false, false);

		// NowLoading を消しておく
		Menu_NowLoading.Instance.Deactive(true);

		m_isFinish = false;

		StartTalkEngine();
	}

	protected override System.Collections.IEnumerator OnTerm()
	{
		// 練習用スクリプト以外の場合、
		// TIPSを表示する
		Regex regex = new Regex("^practice.*");
		// The pattern matches any file name that starts with practice.
		bool isPractice = regex.IsMatch(m_fileName);

		// 直前がリザルトの場合もTipsを出さない
		bool isResult = (Norberex.BaseSystem.Scene.SceneChanger.Instance.latestScenePath == "Result");

		if( !isPractice && !isResult )
		{
			Menu_NowLoading.Instance.Setup_Tips(TipsMasterData.TipsArea.BeforeQuest, TipsMasterData.TipsConditionType.None, 0);
		}

		yield break;
	}

	protected override void OnSetArg(Dictionary<string, object> arg)
	{
		base.OnSetArg(arg);

		// 引数なし
		if (arg == null)
		{
			// With no arguments, the file name comes from PlayerPrefs, and the Inspector value is
			// kept when the stored string is empty. The next scene is the viewer.
			string prefsKey = Scramble.Game.TalkEngine.Common.SetScenarioName.prefsKey;
			string fileName = PlayerPrefs.GetString(prefsKey);

			if(string.IsNullOrEmpty(fileName) == false)
			{
				m_fileName = fileName;
			}

			m_sceneName = "ScenarioViewer(Root)";
			return;

		}
		object battleUserData;
		if (arg.TryGetValue("battleUserData", out battleUserData))
		{
			m_lastSelectBattleUserData = (BattleUserData)battleUserData;
		}

		object worldId;
		if (arg.TryGetValue("worldId", out worldId) )
		{
			m_lastSelectWorldId = (int)worldId;
		}
		else
		{
			// Missing IDs become -1, and these values are passed on to InGame or World/Top.
			m_lastSelectWorldId = -1;
		}

		// エリアＩＤ
		object areaId;
		if (arg.TryGetValue("areaId", out areaId) )
		{
			m_lastSelectAreaId = (int)areaId;
		}
		else
		{
			m_lastSelectAreaId = -1;
		}

		// 章ＩＤ
		object chapterId;
		if (arg.TryGetValue("chapterId", out chapterId) )
		{
			m_lastSelectChapterId = (int)chapterId;
		}
		else
		{
			m_lastSelectChapterId = -1;
		}

		// シーン遷移先
		object scenePath = string.Empty;
		if (arg.TryGetValue("scene", out scenePath))
		{
			m_sceneName = (string)scenePath;
		}

		// インゲーム・ビューア遷移後のオプションモード
		object btlMode = string.Empty;
		if(arg.TryGetValue("btlMode", out btlMode))
		{
			m_btlMode = (string)btlMode;
		}

		// ファイル名
		object filename = string.Empty;
		if (arg.TryGetValue("filename", out filename))
		{
			m_fileName = (string)filename;
		}

		object nextArg = string.Empty;
		if (arg.TryGetValue("nextArg", out nextArg))
		{
			// A value that is not a string-object dictionary becomes null here, and GetSceneArgs
			// then starts from a new dictionary.
			m_nextArg = nextArg as Dictionary<string,object>;
		}

		// ショートカットでシーン遷移した時の情報
		object shortCutTarget;
		if( arg.TryGetValue("shortCutTarget", out shortCutTarget))
		{
			m_shortCutTarget = (string)shortCutTarget;
		}

		// ストーリービューのId
		object storyViewId;
		if(arg.TryGetValue("storyViewId", out storyViewId))
		{
			m_storyViewId = (int)storyViewId;
		}

		// ストーリービューのポジション
		object storyViewPosition;
		if(arg.TryGetValue("storyViewPosition", out storyViewPosition))
		{
			m_storyViewPosition = storyViewPosition;
		}

        object playMakerEvent;
        if (arg.TryGetValue("playMakerEvent", out playMakerEvent))
        {
            // Stored as a string and forwarded to any scene other than InGame, World/Top and Home.
            m_scenarioPlayMakerEvent = (string)playMakerEvent;
        }
    }
#endregion

#region private method
	void StartTalkEngine()
	{
		// A failed load ends the run at once with -1, so the next Update still leaves the scene.
		bool isSuccessLoadScript = m_talkEngine.LoadScript(m_fileName);
		if (isSuccessLoadScript)
		{
			// 登場キャラクターのプリロード
			m_talkEngine.PreloadResource();
			m_talkEngine.StartEngine(OnTalkEngineEnd);
		}
		else
		{
			// 失敗時は-1を返す
			OnTalkEngineEnd(-1);
		}
	}

	void OnTalkEngineEnd(int endcode)
	{
		// Only a flag is set; the scene change happens in Update.
		m_isFinish = true;
	}

	void Update()
	{
		if (m_isFinish)
		{
			// 次のシーンへ進む
			m_isFinish = false;

			if(m_sceneName == "InGame")
			{
				// InGame goes through m_fadeStart, and the check below runs in this same frame.
				m_fadeStart = true;
			}
			else
			{
				GoToNextScene();
			}
		}

		if(m_fadeStart)
		{
			GoToNextScene();
		}
	}

	void GoToNextScene()
	{
		if (string.IsNullOrEmpty(m_sceneName))
		{
			// 指定がなければ戻る
			m_sceneName = "Title";
		}

		Dictionary<string, object> dic;
		GetSceneArgs(out dic);
		SceneChanger.Instance.Change(m_sceneName, dic);
	}

	void GetSceneArgs (out Dictionary<string,object> dic)
	{
		// Uses the forwarded dictionary when there is one, otherwise a new one.
		dic = m_nextArg == null ? dic=new Dictionary<string, object>() : m_nextArg;
		// AddToDictionary never overwrites, so a key already in nextArg wins: if nextArg holds
		// worldId 3 and the stored world is 5, InGame receives 3. World/Top always gets
		// shortCutTarget fromResult unless nextArg sets it. Any other scene gets only
		// playMakerEvent.
		switch (m_sceneName)
		{
			case "InGame":
				AddToDictionary(dic, "battleUserData", m_lastSelectBattleUserData);
				AddToDictionary(dic, "worldId", m_lastSelectWorldId);
				AddToDictionary(dic, "areaId", m_lastSelectAreaId);
				AddToDictionary(dic, "chapterId", m_lastSelectChapterId);
				AddToDictionary(dic, "btlMode", m_btlMode);
				break;
			case "World/Top":
				AddToDictionary(dic, "shortCutTarget", "fromResult");
				AddToDictionary(dic, "selectWorldNo", m_lastSelectWorldId);
				AddToDictionary(dic, "selectAreaNo", m_lastSelectAreaId);
				AddToDictionary(dic, "selectChapterNo", m_lastSelectChapterId);
				break;
			case "Home":
				AddToDictionary(dic, "shortCutTarget", m_shortCutTarget);
				AddToDictionary(dic, "storyViewId", m_storyViewId);
				AddToDictionary(dic, "storyViewPosition", m_storyViewPosition);
				break;
            default:
                AddToDictionary(dic, "playMakerEvent", m_scenarioPlayMakerEvent);
                break;
		}
	}

	static void AddToDictionary(Dictionary<string,object> dic,string key, object obj)
	{
		// Existing keys are kept, which avoids the exception Dictionary.Add throws on a duplicate
		// key.
		if (!dic.ContainsKey(key))
		{
			dic.Add(key, obj);
		}
	}
#endregion
}
