/*
 * Scene that clears cached assets and deleted resource files, then restarts at EntryPoint. OnInit
 * starts the main theme if no bgm plays, hides header, footer and loading screen, and shows a
 * waiting dialog. Two seconds later Execute clears the caches and closes that dialog. Its close
 * callback opens the finish dialog, whose own callback changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Lib.Sound;
using Scramble.Lib.File;
using Norberex.BaseSystem.AB;

public class SceneRoot_CacheClear : AbstractSceneRoot {
	protected override void OnInit () {
		if (SoundSystem.instance.GetGroupPlayingCount ("bgm") == 0) {
			//bgm再生
			SoundNameList.Load (SoundNameList.BGM.OUTGAME_BGM_01_MAIN_THEME, false);
			SoundSystem.instance.Play (SoundNameList.GetResource (SoundNameList.BGM.OUTGAME_BGM_01_MAIN_THEME));
		}
		Menu_Footer.Instance.SetActive (false, TickerNameList.TickerArea.NONE,true);
		Menu_Header.Instance.SetActive (false);
		Menu_NowLoading.Instance.Deactive (true);
		ScrambleDialogUtil.ShowDialog_Menu_ErrorDialog ();
		CommonLib.UI.UGUILibrary.DialogManager.Instance.errorDialog.CacheClearDialog ("キャッシュクリア", "キャッシュクリア中です。\nしばらくお待ちください。");
		StartCoroutine (WaitTime ());
	}

	private IEnumerator WaitTime () {
		yield return new WaitForSeconds (2.0f);
		Execute ();
	}

	protected override IEnumerator OnTerm () {
		// Stops the theme and unloads pooled sounds only if some bgm is still playing.
		if (SoundSystem.instance.GetGroupPlayingCount ("bgm") != 0) {
			SoundSystem.instance.Stop (SoundNameList.GetResource (SoundNameList.BGM.OUTGAME_BGM_01_MAIN_THEME));
			SoundPool.instance.Unload ();
		}
		yield break;
	}

	private void Execute () {
		// Assigned before OnClose is called, so closing the waiting dialog leads to the finish
		// dialog.
		CommonLib.UI.UGUILibrary.DialogManager.Instance.errorDialog.OnCloseCompleteCallback = () => {
			ScrambleDialogUtil.ShowDialog_CacheClearFinish (ExecuteFinish);
		};
		AssetManager.Instance.ClearCacheAll ();
		//ログインを行うとresourceFinfo２重に作られるので一旦作り直す
		ResourceFileList.instance.DeleteAllFiles ();
		CommonLib.UI.UGUILibrary.DialogManager.Instance.errorDialog.OnClose (null);
	}

	private void ExecuteFinish () {
		SceneChanger.Instance.Change ("EntryPoint");
	}
}
