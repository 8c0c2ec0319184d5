/*
 * Scene that runs the minimum download, then changes to the requested scene, Home by default. When
 * the target is Home, it also scans the full tables behind login tips, so IsExistenceDownloadAsset
 * is set before Home loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Scramble.Game;

public class SceneRoot_Download : AbstractSceneRoot {
	private string m_nextScene;
	private Dictionary<string, object> m_sceneArg;

	protected override void OnInit () {
		Menu_Footer.Instance.SetActive (false, TickerNameList.TickerArea.NONE,true);
		Menu_Header.Instance.SetActive (false);
		StartCoroutine (GameFlow ());
	}

	protected override IEnumerator OnTerm () {
		yield break;
	}

	/// <summary>
	/// Reads the nextScene and sceneArg keys that EntryPoint sends; a missing sceneArg leaves
	/// m_sceneArg unset.
	/// </summary>
	protected override void OnSetArg (Dictionary <string, object> arg) {
		m_nextScene = "Home";

		if (arg == null) {
			return;
		}

		if (arg.ContainsKey ("nextScene")) {
			m_nextScene = (string)arg ["nextScene"];
		}
		if (arg.ContainsKey ("sceneArg")) {
			m_sceneArg = (Dictionary <string, object>)arg ["sceneArg"];
		}
	}

	private IEnumerator GameFlow () {
		yield return DownloadPattern.StartDownloadAll (this);

		if (m_nextScene == "Home") {
			Menu_NowLoading.Instance.Setup_Connecting ();
			Menu_NowLoading.Instance.Setup_Tips (global::Scramble.Game.Master.TipsMasterData.TipsArea.Login);
			yield return DownloadPattern.PreapareExistanceAsset();
		} else {
			Menu_NowLoading.Instance.Setup_NowLoading ();
		}
		Norberex.BaseSystem.Scene.SceneChanger.Instance.Change (m_nextScene, m_sceneArg);
	}
}
