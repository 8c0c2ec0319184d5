// Stands in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient on a background task; the main thread sees the body as it arrives and the status, headers and error once the transfer is done.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }

		public override bool isDone { get { webRequest.Sync(); return base.isDone; } }
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler
		{
			UseCookies = false, UseProxy = false, AutomaticDecompression = DecompressionMethods.None
		}) { Timeout = Timeout.InfiniteTimeSpan };

		// What the transfer reports; taken on the main thread in order.
		class Report
		{
			public bool headers, done;
			public long code, length = -1;
			public Dictionary<string, string> headerValues;
			public byte[] data;
			public string error;
		}

		readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly Queue<Report> m_reports = new Queue<Report>();
		CancellationTokenSource m_cancel;
		UnityWebRequestAsyncOperation m_op;
		bool m_done, m_gotHeaders, m_networkError;
		long m_code, m_length = -1;
		ulong m_downloaded;
		int m_sentFrame;
		string m_error;
		Dictionary<string, string> m_receivedHeaders, m_responseHeaders;

		public string url { get; set; }
		public string method { get; set; } = "GET";
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }
		public int timeout { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;

		public UnityWebRequest() { }

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null); }

		public void SetRequestHeader(string name, string value) { m_requestHeaders[name] = value; }

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its data cannot be altered");
			m_op = new UnityWebRequestAsyncOperation { webRequest = this };
			m_cancel = new CancellationTokenSource();
			if (timeout > 0) m_cancel.CancelAfter(timeout * 1000);
			var token = m_cancel.Token;
			m_sentFrame = Time.frameCount;
			Task.Run(() => Transfer(token));
			return m_op;
		}

		public AsyncOperation Send() { return SendWebRequest(); }

		public bool isDone { get { Sync(); return m_done; } }
		public bool isNetworkError { get { Sync(); return m_done && m_networkError; } }
		public bool isError { get { return isNetworkError; } }
		public long responseCode { get { Sync(); return m_done ? m_code : 0; } }

		public string error
		{
			get
			{
				Sync();
				if (!m_done) return null;
				if (m_networkError) return m_error;
				return m_code >= 400 ? "HTTP/1.1 " + m_code + " " + StatusText(m_code) : null;
			}
		}

		public float downloadProgress
		{
			get
			{
				Sync();
				if (m_done) return 1f;
				return m_length > 0 ? Math.Min(1f, (float)m_downloaded / m_length) : 0f;
			}
		}

		/// <summary>
		/// This only jumps from 0 to 1, once the response headers have arrived or the request has
		/// ended, unlike Unity, which reports the fraction of the upload body sent so far.
		/// </summary>
		public float uploadProgress { get { Sync(); return m_done || m_gotHeaders ? 1f : 0f; } }
		public ulong downloadedBytes { get { Sync(); return m_downloaded; } }

		public Dictionary<string, string> GetResponseHeaders() { Sync(); return m_responseHeaders; }

		public void Abort()
		{
			if (m_op == null || m_done) return;
			m_cancel.Cancel();
			Finish("Request aborted", true);
		}

		public void Dispose()
		{
			Abort();
			if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
			if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
		}

		internal static string StatusText(long code)
		{
			var text = new HttpResponseMessage((HttpStatusCode)code).ReasonPhrase;
			return string.IsNullOrEmpty(text) ? "Unknown" : text;
		}

		HttpRequestMessage Message()
		{
			var message = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
			var body = uploadHandler != null ? uploadHandler.data : null;
			if (body != null)
			{
				message.Content = new ByteArrayContent(body);
				message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
			}
			foreach (var h in m_requestHeaders)
			{
				if (message.Headers.TryAddWithoutValidation(h.Key, h.Value) || message.Content == null) continue;
				message.Content.Headers.Remove(h.Key);
				message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			return message;
		}

		// On the background task.
		async Task Transfer(CancellationToken token)
		{
			string error = null;
			try
			{
				using (var message = Message())
				using (var response = await s_client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
				{
					var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
					Post(new Report { headers = true, code = (long)response.StatusCode, headerValues = headers, length = response.Content.Headers.ContentLength ?? -1 });
					using (var stream = await response.Content.ReadAsStreamAsync(token))
					{
						var buffer = new byte[64 * 1024];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
						{
							var chunk = new byte[n];
							Buffer.BlockCopy(buffer, 0, chunk, 0, n);
							Post(new Report { data = chunk });
						}
					}
				}
			}
			catch (OperationCanceledException) { error = "Request timeout"; }
			catch (HttpRequestException e) { error = e.InnerException is SocketException ? "Cannot connect to destination host" : e.Message; }
			catch (Exception e) { error = e.Message; }
			Post(new Report { done = true, error = error });
		}

		void Post(Report report) { lock (m_reports) m_reports.Enqueue(report); }

		// On the main thread: hands over what the transfer has reported so far, from the frame after the
		// one it was sent in, as Unity updates a request between frames.
		internal void Sync()
		{
			if (Time.frameCount == m_sentFrame) return;
			while (!m_done)
			{
				Report r;
				lock (m_reports)
				{
					if (m_reports.Count == 0) return;
					r = m_reports.Dequeue();
				}
				if (r.headers)
				{
					m_gotHeaders = true;
					m_code = r.code;
					m_receivedHeaders = r.headerValues;
					m_length = r.length;
					if (m_length >= 0 && downloadHandler != null) downloadHandler.OnContentLength(m_length);
				}
				else if (r.data != null)
				{
					m_downloaded += (ulong)r.data.Length;
					if (downloadHandler != null && !downloadHandler.OnData(r.data))
					{
						m_cancel.Cancel();
						Finish("Request aborted", true);
					}
				}
				else if (r.error != null) Finish(r.error, true);
				else
				{
					if (downloadHandler != null) downloadHandler.OnComplete();
					Finish(null, false);
				}
			}
		}

		void Finish(string error, bool networkError)
		{
			m_done = true;
			m_error = error;
			m_networkError = networkError;
			m_responseHeaders = m_receivedHeaders;
			m_op.Complete();
		}
	}
}
