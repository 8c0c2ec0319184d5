/*
 * Job for a GET via UnityWebRequest. It keeps the downloaded bytes and a finished flag, then asks
 * ScrambleTimeManager whether the date changed and shows a dialog if so.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Norberex.BaseSystem.Http.WebRequest {
	public class FileDownloadJob : AbstractHttpJob {
		private byte[] m_data;

		private bool m_isFinished;

		public FileDownloadJob(string url) : base(url, AbstractHttpJob.eRequestType.GET_WEBREQUEST, null, null) {
		}

		public byte[] data {
			get { return m_data; }
		}

		public bool isFinished {
			get { return m_isFinished; }
		}

		override internal void OnReceiveResponce(object obj) {
			var request = obj as UnityWebRequest;

			// For GetHttpWebRequest's handler, this is the array sized from the announced content
			// length.
			m_data = request.downloadHandler.data;

			m_isFinished = true;

			//Scamble日付を見て、時間が変更されていないかチェックする
			if (ScrambleTimeManager.ChangeDate()) {
				HttpManager.Instance.StartCoroutine(
					Menu_ErrorDialog.CreateInstance.Setup_ChangeDate()
				);
			}
		}

		/// <summary>
		/// An error leaves isFinished false and the data unchanged.
		/// </summary>
		override internal void OnErrorResponce(object obj) {
		}
	}
}
