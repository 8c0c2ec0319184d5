/*
 * Runs a GET through UnityWebRequest with a custom download handler that copies the body out of a
 * shared preallocated receive buffer. SendRequest builds the request and handler. Update, called
 * each frame, averages upload and download progress to detect a 60-second stall, asks the error
 * handler for the verdict, then calls the job's error or response method. Unlock releases the
 * handler's buffer channel on completion, error, timeout, retry, abort or finalization. Abort,
 * Retry and Term assume SendRequest has already run.
 */
using UnityEngine;
using UnityEngine.Networking;

using System;

namespace Norberex.BaseSystem.Http.WebRequest {
	public class GetHttpWebRequest : AbstractHttpRequest {
		private UnityWebRequest m_request;
		private AbstractHttpJob m_job;
		private AbstractHttpHeader m_header;
		private AbstractHttpErrorHandler m_errorHandler;
		private ThreadPriority m_priority;
		private bool m_isStop;

		/// <summary>
		/// Average of upload and download progress from the previous frame, or
		/// PROGRESS_NOT_STARTED.
		/// </summary>
		private float m_progress;
		private float m_waitingSec;
		private DownloadHandler m_handler;

		const float TIMEOUT_SECONDS = 60f;
		/// <summary>
		/// Real progress is never negative, so the first Update after SendRequest always sees a
		/// change and starts stall timing from zero.
		/// </summary>
		const float PROGRESS_NOT_STARTED = -1f;

		public GetHttpWebRequest() {
		}

		public override void Abort() {
			// Releases the request and the buffer channel, then signals completion, which in the
			// queue terminates this request.
			m_request.Dispose();
			m_request = null;
			m_isStop = false;
			m_handler.Unlock();
			m_complete();
		}

		public override void Init(AbstractHttpJob data, AbstractHttpHeader header, AbstractHttpErrorHandler error, ThreadPriority priority) {
			m_request = null;
			m_job = data;
			m_header = header;
			m_errorHandler = error;
			m_priority = priority;
			m_isStop = false;
		}

		public override void Retry() {
			m_request.Dispose();
			m_request = null;
			m_isStop = false;
			m_handler.Unlock();
			SendRequest();
		}

		public override void SendRequest() {
			m_progress = PROGRESS_NOT_STARTED;
			m_waitingSec = 0f;
			m_request = UnityWebRequest.Get(m_job.url);
			// Disposing the request also disposes its handlers, so Term and Retry only need to
			// dispose m_request.
			m_request.disposeDownloadHandlerOnDispose = true;
			m_request.disposeUploadHandlerOnDispose = true;
			foreach (var t in m_header.Get()) {
				m_request.SetRequestHeader(t.Key, t.Value);
			}
			// Claims a buffer channel for this transfer; Unlock must release it later, or the next
			// request finds no free channel.
			m_handler = DownloadHandler.CreateInstance();
			m_request.downloadHandler = m_handler;
			m_request.Send();
		}

		public override void Term() {
			m_request.Dispose();
			m_request = null;
			m_job = null;
			m_header = null;
			m_errorHandler = null;
		}

		public override void Update() {
			if (null == m_request || m_isStop) {
				return;
			}

			if (null == m_errorHandler) {
				return;
			}

			var isError = m_request.isError;

			if (m_request.isDone) {
			}
			else {
				// Example: upload 1.0 and download 0.5 give 0.75.
				var progress = (m_request.uploadProgress + m_request.downloadProgress) / 2f;

				if (m_progress == progress) {
					m_waitingSec += Time.deltaTime;
					
					// ForceStop aborts the request and sets m_isStop, so later Updates return
					// early until Retry or Abort.
					if (TIMEOUT_SECONDS <= m_waitingSec) {
						ForceStop();
						m_errorHandler.Timeout();
						return;
					}
				}
				else {
					m_waitingSec = 0f;
				}

				m_progress = progress;
			}
			
			if (isError || m_request.isDone) {
				// Once there is an error or the request is done, CheckError's verdict replaces the
				// request's own error flag.
				isError = m_errorHandler.CheckError(m_request);
			}

			// On error the request stays current with m_isStop set; the queue moves on only after
			// Retry or Abort.
			if (isError) {
				m_error(m_request);
				m_handler.Unlock();
				m_isStop = true;
				if (null != m_job) {
					m_job.OnErrorResponce(m_request);
				}
				m_progress = PROGRESS_NOT_STARTED;
				m_waitingSec = 0f;
			}
			else if (m_request.isDone) {
				// Success does not set m_isStop. m_complete makes the queue call Term, which
				// disposes and nulls m_request, so Update stops.
				HttpSystemUtility.Log("WWW OK! : " + m_request.url);

				m_job.OnReceiveResponce(m_request);

				m_progress = PROGRESS_NOT_STARTED;
				m_waitingSec = 0f;

				m_complete();
			}
		}

		private void ForceStop() {
			m_request.Abort();
			m_handler.Unlock();

			m_isStop = true;
		}

		public override void SetEndedCallback(OnComplete callback) {
			base.SetEndedCallback(callback);
			m_complete = callback;
			SendRequest();
		}

		public override void SetOnErrorCallback(OnError callback) {
			base.SetOnErrorCallback(callback);
			m_error = callback;
		}

		/// <summary>
		/// Receives chunks in a static preallocated buffer shared per channel and copies them into
		/// its own array sized from Content-Length.
		/// </summary>
		private class DownloadHandler : DownloadHandlerScript {
			private const int BUFFER_CHANNELS = 1;
			/// <summary>
			/// 2 * 1024 * 1024 = 2,097,152 bytes per channel, allocated on first use and then kept.
			/// </summary>
			private const int BUFFER_SIZE = 2 * 1024 * 1024;
			private static byte[][] m_buffers = null;

			public const int NO_ENABLE_CHANNELS = -1;
			private static bool[] m_isUsingChannel;

			private int m_channel;
			private byte[] m_data;
			private int m_cursor;
			private bool m_lock;

			private DownloadHandler(int channel) : base(m_buffers[channel]) {
				m_channel = channel;
				m_data = null;
				m_cursor = 0;
				m_lock = true;
			}

			/// <summary>
			/// Creates the channel tables on first call, then claims the first free channel and
			/// allocates its buffer if needed. Returns NO_ENABLE_CHANNELS when every channel is in
			/// use.
			/// </summary>
			static private int LockBufferChannel() {
				if (null == m_buffers) {
					m_buffers = new byte[BUFFER_CHANNELS][];
					m_isUsingChannel = new bool[BUFFER_CHANNELS];
					for (var i = 0; i < BUFFER_CHANNELS; ++i) {
						m_buffers[i] = null;
						m_isUsingChannel[i] = false;
					}
				}

				for (var i = 0; i < BUFFER_CHANNELS; ++i) {
					if (m_isUsingChannel[i]) {
						continue;
					}

					m_isUsingChannel[i] = true;

					if (null == m_buffers[i]) {
						m_buffers[i] = new byte[BUFFER_SIZE];
					}

					return i;
				}

				return NO_ENABLE_CHANNELS;
			}

			static private void UnlockBufferChannel(int channel) {
				m_isUsingChannel[channel] = false;
			}

			static public DownloadHandler CreateInstance() {
				return new DownloadHandler(LockBufferChannel());
			}

			protected override void ReceiveContentLength(int contentLength) {
				// A negative length becomes an empty array.
				m_data = new byte[Math.Max(0, contentLength)];
				m_cursor = 0;
			}

			protected override bool ReceiveData(byte[] data, int dataLength) {
				// Returning false makes UnityWebRequest stop the download. This happens when no
				// Content-Length has arrived, the length is invalid, or more bytes come than were
				// announced. Example: a length of 100 accepts chunks of 60 and 40, then rejects
				// any further byte.
				if (null == m_data || null == data || dataLength < 0 || dataLength > data.Length || dataLength > m_data.Length - m_cursor) {
					return false;
				}
				Buffer.BlockCopy(data, 0, m_data, m_cursor, dataLength);
				m_cursor += dataLength;
				// Once the announced length is reached, the shared buffer channel is released
				// without waiting for CompleteContent.
				if (m_data.Length == m_cursor) {
					Unlock();
				}
				return true;
			}

			protected override byte[] GetData() {
				return m_data;
			}

			protected override void CompleteContent() {
				Unlock();
			}

			~DownloadHandler() {
				Unlock();
			}

			/// <summary>
			/// Only the first call releases the channel, because m_lock is cleared after it.
			/// </summary>
			public void Unlock() {
				if (m_lock) {
					UnlockBufferChannel(m_channel);
					m_lock = false;
				}
			}
		}
	}
}
