/*
 * Runs the gacha scene: it reads an optional gacha id and shortcut target from the scene
 * arguments, starts the home BGM, and then either hands straight off to the menu's performance
 * shortcut or loads everything the gacha menu needs before setting it up. OnSetArg must run before
 * OnInit, because OnInit and OpenGacha read the fields it fills. OpenGacha waits on each loading
 * step in turn, so the header, footer, menu and tutorial appear only after master data, materials,
 * the gacha asset bundles and banner movies are in place.
 */
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Gacha;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneRoot_Gacha : AbstractSceneRoot
{
	[SerializeField] private Menu_Gacha m_menuGacha;

	private int m_openGachaId = 0;
	private string m_shortCutTarget = string.Empty;

	protected override void OnSetArg(Dictionary<string, object> arg)
	{
		base.OnSetArg(arg);
		// A null argument map leaves both fields at their previous values; a non-null map resets
		// each one to its default when its key is missing.
		if (arg == null) return;

		m_openGachaId = 0;
		if (arg.ContainsKey("openGachaId"))
		{
			m_openGachaId = (int)arg["openGachaId"];
		}

		m_shortCutTarget = string.Empty;
		if (arg.ContainsKey("shortCutTarget"))
		{
			m_shortCutTarget = (string)arg["shortCutTarget"];
		}
	}

	protected override void OnInit()
	{
		SoundNameList.Load(SoundNameList.BGM.OUTGAME_BGM_02_HOME, false);
		SoundNameList.Load(SoundNameList.BGM.BGM_20_GACHA, false);
		var data = SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME);
		SoundSystem.instance.Play(data);
		// With the performance shortcut, the menu's own coroutine takes over, and the loading,
		// header, footer and badge steps below are skipped.
		if (m_shortCutTarget == "performance")
		{
			StartCoroutine(m_menuGacha.ShortcutPerformance());
			return;
		}
		SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.BGM.OUTGAME_BGM_02_HOME));
		StartCoroutine(OpenGacha());
		Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Gacha, false);
	}

	protected override IEnumerator OnTerm()
	{
		Menu_Footer.Instance.StopTicker();
		yield break;
	}

	private IEnumerator OpenGacha()
	{
		yield return Apis.Api_GachaMasterData();
		yield return Apis.Api_GetMaterials();
		yield return ResourceDownload();
		yield return GachaBannerMovieDownload();
		Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE);
		Menu_Header.Instance.SetActive(true, false);
		Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.Gacha);
		m_menuGacha.Setup(m_openGachaId, m_shortCutTarget);
		TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.GACHA);
	}

	private IEnumerator ResourceDownload()
	{
		var assetBundle = Norberex.BaseSystem.AB.AssetManager.Instance;
		assetBundle.PreLoadAssetBundlesWithCategory("gacha");
		// Polls once per frame until the asset manager reports it is no longer downloading.
		while (assetBundle.isDownloading)
		{
			yield return null;
		}
	}

	private IEnumerator GachaBannerMovieDownload()
	{
		var gachaDatas = GachaMasterData.GetDataAll();
		// Queues one movie per banner entry of every gacha, e.g. entry 1001 becomes
		// Card/card_1001_l_movie.usm, then starts them as one batch and waits until the whole
		// batch is done.
		foreach (var gachaData in gachaDatas)
		{
			foreach (var data in gachaData.banner_image_url)
			{
				string assetPath = string.Format("Card/card_{0}_l_movie.usm", data);
				DownloadManager.instance.AddRequest(assetPath, false);
			}
		}

		DownloadManager.instance.StartDownload();
		while (DownloadManager.instance.isDownloading)
		{
			yield return null;
		}
	}
}
