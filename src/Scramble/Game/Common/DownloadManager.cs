/*
 * Queues file paths that still need downloading and fetches them one at a time through
 * ResourceFileList, showing a progress gauge. AddRequest filters and deduplicates paths.
 * StartDownload runs the Download coroutine unless one is already running, and Download repeats
 * itself while requests remain, including ones added mid-run. DownloadAll instead asks the player
 * with a yes/no dialog, then lets ResourceFileList download everything and reports the result.
 */
using System;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Http;
using Scramble.Lib.File;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Scramble.Game.Common
{
	public class DownloadManager : MonoBehaviour
	{
		public static DownloadManager instance { get; private set; }

		private bool m_isDownloading = false;
		public bool isDownloading { get { return m_isDownloading; } }
		public int requestCount { get { return m_requests.Count; } }
		[SerializeField] private string m_noneDownloadText = "ダウンロードするデータがありません。";
		[SerializeField] private string m_finishedDownloadText = "ダウンロードが完了しました。";

		// 初回ダウンロード用テキスト
		[SerializeField, Multiline(15)] private string m_firstDownloadText;
		[SerializeField, Multiline(15)] private string m_firstDownloadGuidanceText;

		/// <summary>
		/// Pending paths, possibly with the asset bundle prefix; each path is stored only once.
		/// </summary>
		private List<string> m_requests = new List<string>();

		private GameObject m_cachedGameObject = null;
		public GameObject cachedGameObject
		{
			get
			{
				if (m_cachedGameObject == null)
					m_cachedGameObject = gameObject;

				return m_cachedGameObject;
			}
		}

		private Transform m_cachedTransform = null;
		public Transform cachedTransform
		{
			get
			{
				if (m_cachedTransform == null)
					m_cachedTransform = transform;

				return m_cachedTransform;
			}
		}

		private void Awake()
		{
			instance = this;

			m_cachedGameObject = gameObject;
			m_cachedTransform = transform;
		}

		private void Start()
		{

		}

		private IEnumerator Download()
		{
			m_isDownloading = true;

			List<string> completeList = new List<string>();
			// Snapshot of the queue size for this pass; the gauge maximum is set from it.
			int count = m_requests.Count;
			bool isError = false;
			if(0 < count)
			{
				Menu_NowLoading.Instance.Setup_Downloading();
				Menu_NowLoading.Instance.downloading.gauge.now = 0;
				Menu_NowLoading.Instance.downloading.gauge.max = count;
			}

			foreach(string path in m_requests)
			{
				// The error callback only raises a flag; the flag is checked after the file
				// finishes, and a raised flag ends the whole run.
				yield return ResourceFileList.instance.DownloadFile(path, () => {isError = true;});

				if(isError)
				{
					yield return OnFinished();
					yield break;
				}
				else
				{
					completeList.Add(path);
					Menu_NowLoading.Instance.downloading.gauge.now++;
				}

				// A changed count means the list was modified during the yield; leaving the
				// foreach here avoids enumerating a modified List, which would throw, and the next
				// pass picks up the remaining paths.
				if(count != requestCount) break;
			}

			// Only paths finished in this pass are removed, so newly added ones stay queued.
			m_requests.RemoveAll((string item) => { return completeList.Contains(item); });

			if(requestCount != 0)
			{
				// With 5 queued and 2 added while the second file downloads, this pass ends after
				// 2 files and the next pass takes the remaining 5 with its gauge reset to 0 of 5.
				yield return Download();
			}
			yield return OnFinished();
		}

		private IEnumerator OnFinished()
		{
			m_isDownloading = false;
			yield return Menu_NowLoading.Instance.Deactive_Downloading();
			// Clears the HTTP manager's error callback at the end of a run.
			HttpManager.Instance.SetErrorCallback(null);
		}

		public void Clear()
		{
			// Resets the flag and the queue; no coroutine is stopped here.
			m_isDownloading = false;
			m_requests.Clear();
		}

		public IEnumerator DownloadAll(bool guide)
		{
			bool isYes = false;
			string describe = guide ? m_firstDownloadGuidanceText : m_firstDownloadText;
			Menu_CommonDialog commonDlg = Menu_CommonDialog.CreateInstance;
			commonDlg.SetYesAsFirstSibling();
			commonDlg.Setup_YesNo(describe, (int value, AbstractDialog dlg) =>
			{
				// A positive value means yes; closing the dialog ends the wait below.
				isYes = 0 < value;
				dlg.CloseSelf();
			}, TextAnchor.MiddleCenter, string.Empty);

			// Polls once per frame until the dialog reference compares equal to null.
			while(commonDlg != null)
			{
				yield return null;
			}

			if(!isYes) yield break;

			yield return ResourceFileList.instance.DownloadAll();
			// A task count of zero is taken to mean there was nothing to download.
			string finishedText = ResourceFileList.instance.downloadTasks == 0 ? m_noneDownloadText : m_finishedDownloadText;
			Menu_CommonDialog finishedDlg = Menu_CommonDialog.CreateInstance;
			finishedDlg.SetNoAsFirstSibling();
			finishedDlg.Setup_Return(finishedText, (AbstractDialog a) =>
			{
				finishedDlg.CloseSelf();
			}, TextAnchor.MiddleCenter, string.Empty);
		}

		public bool AddRequest(string path, bool isAssetBundle = false)
		{
			// Asset bundle paths are stored with AssetManager.assetBundlePath prepended, so they
			// are checked and queued in their full form.
			if(isAssetBundle) path = AssetManager.assetBundlePath + path;
			// Returns true only when the file needs downloading and is not queued yet; a repeat
			// call for the same path returns false.
			if(ResourceFileList.instance.NeedDownload(path) && !m_requests.Contains(path))
			{
				m_requests.Add(path);
				return true;
			}
			return false;
		}

		public void StartDownload()
		{
			// A running Download already picks up new requests, so a second coroutine is not
			// started.
			if(m_isDownloading) return;
			StartCoroutine(Download());
		}

		public bool IsDownloaded(string path)
		{
			return ResourceFileList.instance.IsDownloaded(path);
		}
	}
}
