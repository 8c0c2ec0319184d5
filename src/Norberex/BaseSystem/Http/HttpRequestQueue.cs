/*
 * Runs queued requests strictly one at a time. Update, called each frame, dequeues the next
 * request when none is active, wires its callbacks and forwards Update to it. A request's
 * completion clears m_isSend so the next Update dequeues the following request, notifies the owner
 * and terminates the finished request. An error only reports, leaving the request current until
 * Retry or Abort.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Norberex.BaseSystem.Http {
	/// <summary>
	/// HTTPリクエストキュー
	/// 入ってきたリクエストを一個ずつ処理する
	/// </summary>
	public class HttpRequestQueue {
		public delegate void OnEndedCallback(HttpRequestQueue queue);
		public delegate void OnErrorCallback(object www);

		private Queue<AbstractHttpRequest> m_queue;
		private bool m_isSend;
		private bool m_isAllSended;
		private AbstractHttpRequest m_currentRequest;
		/// <summary>
		/// Queue length at the start of the latest Update, taken before dequeuing; the completion
		/// callback uses it to decide whether everything has been sent.
		/// </summary>
		private int m_queueCount;

		private OnEndedCallback m_endedAllCallback;
		private OnErrorCallback m_onErrorCallback;

		public void Init() {
			m_queue = new Queue<AbstractHttpRequest>();
			m_queueCount = 0;
		}

		public void EnqRequest(AbstractHttpRequest request) {
			m_queue.Enqueue(request);
		}

		/// <summary>
		/// Aborting the current request runs its completion path first, which notifies the owner
		/// and calls Term, and only then drops the pending requests. With no current request,
		/// nothing is cleared, including queued ones.
		/// </summary>
		public void Abort() {
			if (null == m_currentRequest) {
				return;
			}

			m_currentRequest.Abort();
			
			m_queue.Clear();
			m_isSend = false;
			m_isAllSended = false;
			m_currentRequest = null;
		}

		public void Retry() {
			if (null == m_currentRequest) {
				return;
			}

			m_currentRequest.Retry();
		}

		/// <summary>
		/// Invokes the callback immediately; the queue itself is left as it is.
		/// </summary>
		public void Term(System.Action onEndedTermCallback) {
			onEndedTermCallback();
		}


		public void SetEndedCallback(OnEndedCallback callback) {
			m_endedAllCallback = callback;
		}

		public void SetOnErrorCallback(OnErrorCallback callback) {
			m_onErrorCallback = callback;
		}

		public bool GetIsAllSended() {
			return m_isAllSended;
		}

		public bool IsWorking() {
			return null != m_currentRequest || 0 < m_queue.Count;
		}

		public void Update() {
			m_queueCount = m_queue.Count;

			// m_isSend stays true from dequeue until the request's completion callback runs.
			if (!m_isSend) {
				m_currentRequest = null;
				if (0 < m_queueCount) {
					m_isAllSended = false;
					m_isSend = true;
					PopRequest();
				}
			}

			if (null != m_currentRequest) {
				m_currentRequest.Update();
			}
		}

		public float Progress() {
			return null == m_currentRequest ? 0 : m_currentRequest.Progress();
		}

		private void PopRequest() {
			m_currentRequest = m_queue.Dequeue();
			InitRequest(m_currentRequest);
		}

		private void InitRequest(AbstractHttpRequest request) {
			// For the request classes shown, setting the ended callback also calls SendRequest, so
			// this starts the transfer.
			request.SetEndedCallback(() => {
				m_isSend = false;

				// Example: with one request queued, Update records 1 and dequeues it. If
				// completion comes on a later frame, that Update recorded 0, so m_isAllSended
				// becomes true. Completion in the same frame as the dequeue leaves it false.
				if (0 == m_queueCount) {
					m_isAllSended = true;
				}

				m_endedAllCallback(this);
				m_currentRequest.Term();
			});
			request.SetOnErrorCallback((www) => {
				m_onErrorCallback(www);
			});
		}
	}
}
