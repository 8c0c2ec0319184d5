/*
 * A GET job that keeps the raw response bytes and sets isFinished once they arrive.
 */
using UnityEngine;

namespace Norberex.BaseSystem.Http
{
	/// <summary>
	/// ファイルダウンロード用
	/// </summary>
	public class FileDownloadJob : AbstractHttpJob
	{
		byte[] m_data;
		bool m_isFinished;

		public FileDownloadJob(string url) :
		base(url, AbstractHttpJob.eRequestType.GET)
		{

		}

		public byte[] data
		{
			get { return m_data; }
		}

		public bool isFinished
		{
			get { return m_isFinished; }
		}

		/// <summary>
		/// 通信が帰ってきたら
		/// </summary>
		/// <param name="obj">Object.</param>
		internal override void OnReceiveResponce(object obj)
		{
			// The WWW is disposed right after its byte array is taken. If ChangeDate() then
			// returns true, the date-change error dialog coroutine is started on the HttpManager
			// instance.
			WWW www = obj as WWW;
			m_data = www.bytes;
			m_isFinished = true;

			www.Dispose();

			if (ScrambleTimeManager.ChangeDate()) {
				HttpManager.Instance.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_ChangeDate());
			}
		}

		/// <summary>
		/// error
		/// </summary>
		/// <param name="obj">Object.</param>
		internal override void OnErrorResponce(object obj)
		{
		}
	}
}
