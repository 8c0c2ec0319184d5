// Stands in for Unity's UnityEngine.WWW: a GET, or a POST when there is a body, made through UnityWebRequest.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly UnityWebRequest m_request;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			UploadHandler upload = postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" };
			m_request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(), upload);
			if (headers != null)
				foreach (var h in headers) m_request.SetRequestHeader(h.Key, h.Value);
			m_request.SendWebRequest();
		}

		public string url { get { return m_request.url; } }
		public bool isDone { get { return m_request.isDone; } }
		public float progress { get { return m_request.downloadProgress; } }
		public int bytesDownloaded { get { return (int)m_request.downloadedBytes; } }
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		public override bool keepWaiting { get { return !isDone; } }

		public string error
		{
			get
			{
				if (!isDone) return null;
				if (m_request.isNetworkError) return m_request.error;
				long code = m_request.responseCode;
				return code >= 400 ? code + " " + UnityWebRequest.StatusText(code) : null;
			}
		}

		public byte[] bytes { get { return isDone ? m_request.downloadHandler.data : new byte[0]; } }
		public string text { get { return isDone ? m_request.downloadHandler.text : ""; } }

		// Header names upper-case as Unity gives them, looked up in any case.
		public Dictionary<string, string> responseHeaders
		{
			get
			{
				var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				var received = isDone ? m_request.GetResponseHeaders() : null;
				if (received != null)
					foreach (var h in received) headers[h.Key.ToUpperInvariant()] = h.Value;
				return headers;
			}
		}

		public void Dispose() { m_request.Dispose(); }
	}
}
