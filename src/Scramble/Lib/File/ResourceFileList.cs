/*
 * Keeps one ResourceFileInfo per access name and runs downloads through those entries. GetInfo
 * creates and stores an entry the first time a name is asked for, so checks and downloads for a
 * name all share one object. A download counts as successful only if the local cache exists
 * afterward. DownloadResourceFiles fetches a list one entry at a time and reports progress to
 * DownloadPattern and the loading display. CreateInstance must run before instance is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Scramble.Lib.File {
	//****************************************************************
	// アクセスネームごとのリソースファイル管理情報の一覧
	// (保存名はアクセスネームから ResourceFileInfo が作る)
	//****************************************************************
	public class ResourceFileList {
		public static ResourceFileList instance { get; private set; }

		private readonly Dictionary<string, ResourceFileInfo> m_infos = new Dictionary<string, ResourceFileInfo>();

		// 直前の DownloadResourceFiles で落とすファイル数
		public int downloadTasks { get; private set; }

		public static IEnumerator CreateInstance() {
			instance = new ResourceFileList();
			yield break;
		}

		public ResourceFileInfo GetInfo(string accessName) {
			ResourceFileInfo info;
			if (!m_infos.TryGetValue(accessName, out info)) {
				// サーバー上のファイルはマスク済みで置かれている
				info = new ResourceFileInfo(accessName, null, true);
				m_infos.Add(accessName, info);
			}
			return info;
		}

		/// <summary>
		/// The entries come back in the order of accessNames, and a repeated name gives the same
		/// entry twice.
		/// </summary>
		public ResourceFileInfo[] GetDataList(string[] accessNames, bool isAssetBundle) {
			var list = new ResourceFileInfo[accessNames.Length];
			for (int i = 0; i < accessNames.Length; ++i) {
				list[i] = GetInfo(accessNames[i]);
			}
			return list;
		}

		public bool IsDownloaded(string accessName) {
			return GetInfo(accessName).existLocalCache;
		}

		public bool NeedDownload(string accessName) {
			return GetInfo(accessName).needDownload;
		}

		public IEnumerator DownloadFile(string accessName, Action onError) {
			var info = GetInfo(accessName);
			yield return info.Download();
			if (!info.existLocalCache && onError != null) {
				onError();
			}
		}

		public IEnumerator DownloadResourceFiles(ResourceFileInfo[] downloadList, Action onError) {
			yield return DownloadResourceFiles(downloadList, true, onError);
		}

		// 進捗は DownloadPattern と読み込み中表示に出す
		public IEnumerator DownloadResourceFiles(ResourceFileInfo[] downloadList, bool stopOnError, Action onError) {
			downloadTasks = downloadList.Length;
			DownloadPattern.m_nowLoad = 0;
			DownloadPattern.m_maxLoad = downloadList.Length;
			Menu_NowLoading.Instance.max = downloadList.Length;
			for (int i = 0; i < downloadList.Length; ++i) {
				yield return downloadList[i].Download();
				// On failure onError runs, and with stopOnError the rest of the list is skipped,
				// leaving progress at the count of files already finished.
				if (!downloadList[i].existLocalCache) {
					if (onError != null) {
						onError();
					}
					if (stopOnError) {
						yield break;
					}
				}
				// Progress counts finished entries, e.g. after the third file of five it reads 3
				// of 5.
				DownloadPattern.m_nowLoad = i + 1;
				Menu_NowLoading.Instance.now = i + 1;
			}
		}

		// 全テーブルの未取得ファイルをすべて落とす
		public IEnumerator DownloadAll() {
			yield return DownloadPattern.AllDownloadFromMenu();
		}

		/// <summary>
		/// Deletes each known entry's file first, then removes the whole root directory, which also
		/// removes files that no entry knows about.
		/// </summary>
		public void DeleteAllFiles() {
			foreach (var info in m_infos.Values) {
				info.DeleteFile();
			}
			if (System.IO.Directory.Exists(ResourceFileInfo.directoryRoot)) {
				System.IO.Directory.Delete(ResourceFileInfo.directoryRoot, true);
			}
		}
	}
}
