/*
 * Builds lists of resource files that still need downloading and runs those downloads as
 * coroutines with a loading screen, tips, optional music and a completion callback. Initialize
 * fetches the table files and the bundle manifest first, then initialises AssetManager. The list
 * builders read those tables by file name, split them into lines and add asset-bundle
 * dependencies. They then ask ResourceFileList for entries and keep only those flagged
 * needDownload. The public Start methods pick the tables and start DownloadPhase on the caller's
 * MonoBehaviour, while PreapareExistanceAsset and AllDownloadFromMenu use the full tables.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Lib.File;
using Norberex.Util;

public class DownloadPattern {
	/// <summary>
	/// AssetManager.Init runs only after every request in MustDownloadAssetLists has completed; the
	/// entry scene's DownloadFlow calls this after login.
	/// </summary>
	public static IEnumerator Initialize (){
		//アセット情報リスト更新リクエスト
		yield return MustDownloadAssetLists ();
		//リソース情報初期化
		AssetManager.Instance.Init();
	}

	private static string LoadAssetList(string fileName) {
		return ResourceFile.ReadAllString (fileName);
	}

	/// <summary>
	/// Adds the name and, when asked, the names GetDependencies returns for it; those dependency
	/// names are not expanded further here. The set keeps each name once, so a file in two tables,
	/// or shared as a dependency, is looked up once. A null dependency array adds only the name
	/// itself.
	/// </summary>
	private static void AddLoadFileWithDependencies(string assetFileName, HashSet<string> targetList, bool addDependencies){
		if(!targetList.Contains (assetFileName)) targetList.Add (assetFileName);

		if (!addDependencies)
			return;

		string[] depends = AssetManager.Instance.GetDependencies (assetFileName);
		if (depends == null)
			return;

		for(int j = 0; j < depends.Length; j++){
			if (!targetList.Contains (depends [j]))
				targetList.Add (depends [j]);
		}
	}

	/// <summary>
	/// Two passes share one set. First come bundle names from the bundle tables and the extra
	/// bundle list, optionally with dependencies, sent to GetDataList with true. Then come
	/// non-bundle names, never with dependencies, sent with false. Bundle entries therefore precede
	/// non-bundle entries. A null argument skips its source, and capacity only pre-sizes the list.
	/// Example: a table with lines a and b, where a depends on c, registers a, c and b.
	/// </summary>
	private static List<ResourceFileInfo> CreateDownloadInfoListCandidate (string[] _abListFiles, string[] _notAbFiles, List<string> additiveAbList, List<string> additiveNabList,
		bool loadDependencies, int capacity) {
		var registered = new HashSet<string> ();
		if (_abListFiles != null) {
			foreach (var abList in _abListFiles) {
				var src = LoadAssetList (abList);
				string[] list = StringUtil.SplitNewLineCode (src);

				for (int i = 0; i < list.Length; i++) {
					AddLoadFileWithDependencies (list [i], registered, loadDependencies);
				}
			}
		}

		if (additiveAbList != null) {
			for(int i = 0; i < additiveAbList.Count; i++){
				AddLoadFileWithDependencies (additiveAbList[i], registered, loadDependencies);
			}
		}
		var resourceDownloads = new List<ResourceFileInfo> (capacity);
		resourceDownloads.AddRange (ResourceFileList.instance.GetDataList (registered.ToArray (), true));
		// Cleared so non-bundle names are looked up separately with the false flag; a name present
		// in both groups is looked up once in each.
		registered.Clear ();

		if (_notAbFiles != null) {
			foreach (var notABList in _notAbFiles) {
				var src = LoadAssetList (notABList);
				string[] list = StringUtil.SplitNewLineCode (src);

				for (int i = 0; i < list.Length; i++) {
					AddLoadFileWithDependencies (list [i], registered, false);
				}
			}
		}

		if (additiveNabList != null) {
			for(int i = 0; i < additiveNabList.Count; i++){
				AddLoadFileWithDependencies (additiveNabList[i], registered, false);
			}
		}
		resourceDownloads.AddRange (ResourceFileList.instance.GetDataList (registered.ToArray (), false));
		return resourceDownloads;
	}

	/// <summary>
	/// An empty result means nothing is outstanding.
	/// </summary>
	private static ResourceFileInfo[] CreateDownloadInfoList (string[] _abListFiles, string[] _notAbFiles, List<string> additiveAbList, List<string> additiveNabList,
		bool loadDependencies, int capacity) {
		var candidate = CreateDownloadInfoListCandidate (_abListFiles, _notAbFiles, additiveAbList, additiveNabList, loadDependencies, capacity);
		return candidate.Where (item => {
			return item.needDownload;
		}).ToArray ();
	}

	/// <summary>
	/// Megabyte limit above which ConfirmDialog asks before downloading.
	/// </summary>
	private const double ConfirmDialogThreshold = 10;

	public static int m_nowLoad;
	public static int m_maxLoad;

	/// <summary>
	/// Table names fetched by MustDownloadAssetLists and read back through LoadAssetList; each
	/// table is split into one file name per line.
	/// </summary>
	private static string ASSET_TABLE_PATH       = "asset_table.txt";
	private static string ALL_ASSETBUNDLE_PATH       = "asset_bundle_table.txt";
	private static string MINIMUM_ASSETBUNDLE_PATH   = "asset_bundle_minimum_table.txt";
	private static string ALL_NOT_ASSETBUNDLE_PATH   = "asset_not_bundle_table.txt";
	private static string MINIMUM_NOT_ASSETBUNDLE_PATH = "asset_not_bundle_minimum_table.txt";
	private static string ASSETBUNDLE_PHASE_01_PATH      = "asset_download_phase01_table.txt";
	private static string ASSETBUNDLE_PHASE_02_PATH      = "asset_download_phase02_table.txt";
	private static string NOT_ASSETBUNDLE_PHASE_01_PATH  = "asset_nb_download_phase01_table.txt";
	private static string NOT_ASSETBUNDLE_PHASE_02_PATH  = "asset_nb_download_phase02_table.txt";

	/// <summary>
	/// Reads no tables, only the caller's lists. It passes false for deactiveLoading, so a loading
	/// screen already on show is not closed first.
	/// </summary>
	public static Coroutine StartDownload(MonoBehaviour _hostBehaviour, List<string> dlAbList, List<string> dlNabList, bool loadDependencies, int capacity,
		string bgm = null, TipsMasterData.TipsArea tipsArea = TipsMasterData.TipsArea.None, Action _endCallBack = null) {
		ResourceFileInfo[] resourceDownloads = CreateDownloadInfoList(null, null, dlAbList, dlNabList, loadDependencies, capacity);
		return _hostBehaviour.StartCoroutine(DownloadPhase(resourceDownloads, _endCallBack, bgm, tipsArea, false));
	}
	/// <summary>
	/// Reads only the two minimum tables, without dependencies, and plays the main theme with
	/// update-download tips.
	/// </summary>
	public static Coroutine StartDownloadAll(MonoBehaviour _hostBehaviour, Action _endCallBack = null) {
		string[] abList = new string[] {MINIMUM_ASSETBUNDLE_PATH};
		string[] notABList = new string[] {MINIMUM_NOT_ASSETBUNDLE_PATH};
		ResourceFileInfo[] resourceDownloads = CreateDownloadInfoList(abList, notABList, null, null, false, 10000);
		return _hostBehaviour.StartCoroutine (DownloadPhase (resourceDownloads, _endCallBack, "BGM_01_MainTheme", TipsMasterData.TipsArea.UpdateDownload));
	}

	public static Coroutine StartDownloadPhaseFirst(MonoBehaviour _hostBehaviour, List<string> additiveAbList, List<string> additiveNabList, Action _endCallBack = null) {
		string[] abList = new string[] {ASSETBUNDLE_PHASE_01_PATH};
		string[] notABList = new string[] {NOT_ASSETBUNDLE_PHASE_01_PATH};
		ResourceFileInfo[] resourceDownloads = CreateDownloadInfoList(abList, notABList, additiveAbList, additiveNabList, true, 500);
		
		return _hostBehaviour.StartCoroutine (DownloadPhase (resourceDownloads, _endCallBack, null, TipsMasterData.TipsArea.FirstDownload));
	}

	/// <summary>
	/// Phase-one tables are read again with phase two, so any phase-one entry still flagged
	/// needDownload is fetched here too.
	/// </summary>
	public static Coroutine StartDownloadPhaseSecond(MonoBehaviour _hostBehaviour, List<string> additiveAbList, List<string> additiveNabList, Action _endCallBack = null) {
		string[] abList = new string[] {ASSETBUNDLE_PHASE_01_PATH,ASSETBUNDLE_PHASE_02_PATH};
		string[] notABList = new string[] {NOT_ASSETBUNDLE_PHASE_01_PATH, NOT_ASSETBUNDLE_PHASE_02_PATH};
		ResourceFileInfo[] resourceDownloads = CreateDownloadInfoList(abList, notABList, additiveAbList, additiveNabList, true, 1000);
		
		return _hostBehaviour.StartCoroutine (DownloadPhase (resourceDownloads, _endCallBack, null, TipsMasterData.TipsArea.TutorialDownload));
	}


	/// <summary>
	/// Sums fileSize and divides by 1048576 to get megabytes. For example, 15,728,640 bytes gives
	/// 15 MB, which exceeds 10, so the dialog appears and the coroutine waits for its close
	/// callback. At or below 10 MB, or with an empty list, it ends at once.
	/// </summary>
	private static IEnumerator ConfirmDialog(ResourceFileInfo[] downloadList) {
		if (downloadList == null || downloadList.Length <= 0) {
			yield break;
		}

		double totalSize = 0;

		for (int i = 0; i < downloadList.Length; ++i)
			totalSize += downloadList [i].fileSize;

		var dataMB = totalSize / 1048576;

		if (dataMB > ConfirmDialogThreshold) {
			var dataSize = dataMB < ConfirmDialogThreshold 
				? string.Format ("<size=30>約 <color=#FF0000>{0:N1} MB</color></size>", dataMB)
				: string.Format ("<size=30>約 <color=#FF0000>{0:N0} MB</color></size>", dataMB);
			var endOk = false;
			DialogCommon dl = ScrambleDialogUtil.ShowCommonDialog_Simple ("ダウンロード確認", "データのダウンロードが必要です。\n\n" + dataSize + 
				"\n\n※Wi-Fi等安定した通信環境での\nダウンロードを推奨しています。" + 
				"\n※ダウンロードするデータ量によっては、\n時間がかかる場合がございます。", "ＯＫ", null, 400);
			dl.SetMessageAnchor (TextAnchor.MiddleCenter);
			dl.OnCompleteCloseCallback = () => {
				endOk = true;
				return;
			};
			while (!endOk) {
				yield return null;
			}
		}
		yield break;
	}

	/// <summary>
	/// A null or empty list skips all UI and calls the callback at once. Otherwise the screen stays
	/// awake from before the download until the loading view is dismissed, and the callback runs
	/// last.
	/// </summary>
	private static IEnumerator DownloadPhase (ResourceFileInfo[] downloadList, Action _endCallBack, string bgmName = null, TipsMasterData.TipsArea tipsArea = TipsMasterData.TipsArea.None, bool deactiveLoading = true) {
		if (downloadList == null || downloadList.Length <= 0) {
			if (_endCallBack != null)
				_endCallBack ();
			yield break;
		}

		// Waits until the loading screen object is really inactive, so the next setup starts only
		// after it is gone.
		if (deactiveLoading && Menu_NowLoading.Instance.isLoading) {
			Menu_NowLoading.Instance.Deactive (true);
			while (Menu_NowLoading.Instance.gameObject.activeSelf) {
				yield return null;
			}
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		if (tipsArea != TipsMasterData.TipsArea.None) {
			Menu_NowLoading.Instance.Setup_Tips (tipsArea);
		} else {
			Menu_NowLoading.Instance.Setup_Downloading ();
		}
		Menu_NowLoading.Instance.now = 0;
		bool bgmPlay = false;
		// bgmPlay is set only when the name resolves to a resource; only then is the music faded
		// out over one second and the sound pool unloaded.
		if (!string.IsNullOrEmpty (bgmName)) {
			Norberex.BaseSystem.Sound.SoundResource bgmResource = Scramble.Game.Sound.SoundNameList.GetBGMResource (bgmName);
			if (bgmResource != null) {
				bgmResource.isLoop = true;
				Norberex.BaseSystem.Sound.SoundSystem.instance.Play (bgmResource);
				bgmPlay = true;
			}
		}

		yield return ResourceFileList.instance.DownloadResourceFiles (downloadList, false, null);

		if (bgmPlay) {
			Norberex.BaseSystem.Sound.SoundSystem.instance.Stop (Scramble.Game.Sound.SoundNameList.GetBGMResource (bgmName), true, 1.0f);
			yield return new WaitForSeconds (1.0f); //余韻
			Scramble.Lib.Sound.SoundPool.instance.Unload ();
		} else {
			//プログレスバーを見せるため
			yield return new WaitForSeconds (0.1f);
		}

		// Closes whichever view was set up above: tips when a tips area was given, otherwise the
		// downloading view.
		if (tipsArea != TipsMasterData.TipsArea.None) {
			yield return Menu_NowLoading.Instance.Deactive_Tips();
		} else {
			yield return Menu_NowLoading.Instance.Deactive_Downloading();
		}

		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		if (_endCallBack != null)
			_endCallBack ();
	}

	/// <summary>
	/// Downloads everything outstanding from the full tables without loading UI; false skips the
	/// non-bundle table. On failure the lambda sets error, and the callback receives Error after
	/// the download returns.
	/// </summary>
	public static IEnumerator AllDownloadFromMenu (bool _includeNotBundleData = true, Action<string> m_errorCallBack = null) {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		string[] abList = new string[] { ALL_ASSETBUNDLE_PATH };
		string[] notABList = new string[] { ALL_NOT_ASSETBUNDLE_PATH };
		if (!_includeNotBundleData) {
			notABList = null;
		}
		ResourceFileInfo[] resourceDownloads = CreateDownloadInfoList(abList, notABList, null, null, false, 10000);
		bool error = false;
		yield return ResourceFileList.instance.DownloadResourceFiles (resourceDownloads, () => {
			error = true;
		});
		if (error && m_errorCallBack != null) {
			m_errorCallBack ("Error");
		}
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}

	/// <summary>
	/// True when PreapareExistanceAsset found at least one full-table entry still needing download.
	/// </summary>
	public static bool IsExistenceDownloadAsset { get; private set; }

	/// <summary>
	/// Yields a frame after building the candidates. During the scan it checks the clock every 21
	/// entries, because cnt counts from 0 to 20 before the check and then resets. It yields a frame
	/// only when more than a second has passed since the last yield.
	/// </summary>
	public static IEnumerator PreapareExistanceAsset()
	{
		string[] abList = new string[] { ALL_ASSETBUNDLE_PATH };
		string[] notABList = new string[] { ALL_NOT_ASSETBUNDLE_PATH };
		var resourceDownloads = CreateDownloadInfoListCandidate (abList, notABList, null, null, false, 10000);
		yield return null;
		var list = new List<ResourceFileInfo>();
		var time = Time.realtimeSinceStartup;
		var cnt = 0;
		for (int i = 0; i < resourceDownloads.Count; ++i)
		{
			if (resourceDownloads[i].needDownload)
			{
				list.Add(resourceDownloads[i]);
			}
			if (cnt >= 20)
			{
				var now = Time.realtimeSinceStartup;
				if (now - time > 1)
				{
					time = now;
					yield return null;
				}
				cnt = 0;
			}
			else
			{
				cnt++;
			}
		}

		IsExistenceDownloadAsset = list.Count > 0;
	}

	/// <summary>
	/// Fetches the nine tables one after another, then the manifest at the AssetManager bundle
	/// path; each request completes before the next starts.
	/// </summary>
	public static IEnumerator MustDownloadAssetLists () {
        yield return ResourceFileList.instance.DownloadFile(ASSET_TABLE_PATH, null);
        yield return ResourceFileList.instance.DownloadFile(ALL_ASSETBUNDLE_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (MINIMUM_ASSETBUNDLE_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (ALL_NOT_ASSETBUNDLE_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (MINIMUM_NOT_ASSETBUNDLE_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (ASSETBUNDLE_PHASE_01_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (ASSETBUNDLE_PHASE_02_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (NOT_ASSETBUNDLE_PHASE_01_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (NOT_ASSETBUNDLE_PHASE_02_PATH, null);
		yield return ResourceFileList.instance.DownloadFile (AssetManager.assetBundlePath + AssetManager.assetBundleManifestName, null);
	}
}
