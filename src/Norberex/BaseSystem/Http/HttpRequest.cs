/*
 * Drives one legacy WWW transfer frame by frame. A subclass's SendRequest assigns www, and Update,
 * called each frame by the owning queue, watches for a progress stall, lets the error handler
 * judge the result, and then takes one of four paths: retry, show an error dialog, pass the
 * failure to the job, or hand the response to the job and fire completion. Setting the ended
 * callback is what starts the send. Every finish path disposes the WWW and resets www, the stored
 * progress and the stall time, so a later Retry starts clean.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Scramble.Lib.Util;
using Norberex.BaseSystem.Http.WWWDefault;

namespace Norberex.BaseSystem.Http {
	public class HttpRequest : AbstractHttpRequest {
		/// <summary>
		/// Backing field; assign through the www property so the thread priority is applied.
		/// </summary>
		private WWW m_www;
		protected AbstractHttpJob m_data;
		protected AbstractHttpHeader m_header;
		protected AbstractHttpErrorHandler m_errorHandler;
		protected ThreadPriority m_priority = ThreadPriority.High;
		protected bool m_isStop;

		/// <summary>
		/// Progress seen on the previous Update; a stall is counted while the current progress
		/// equals it.
		/// </summary>
		protected float m_wwwProgress;

		/// <summary>
		/// Seconds accumulated without progress change. At 60 frames per second, about 900 stalled
		/// frames reach TIMEOUT_SECONDS.
		/// </summary>
		protected float m_timeoutSec;
		protected const float TIMEOUT_SECONDS = 15f;


		/// <summary>
		/// m_priority is copied onto the WWW only when it is assigned, so a priority changed
		/// afterwards does not reach a running transfer.
		/// </summary>
		protected WWW www {
			get {
				return m_www;
			}

			set {
				m_www = value;

				if (m_www != null) {
					m_www.threadPriority = m_priority;
				}
			}
		}

		/// <summary>
		/// Stores the job, header, error handler and priority and clears the stop flag; no transfer
		/// starts until SendRequest runs.
		/// </summary>
		override public void Init(AbstractHttpJob data, AbstractHttpHeader header, AbstractHttpErrorHandler error, ThreadPriority priority) {
			www = null;
			m_data = data;
			m_header = header;
			m_errorHandler = error;
			m_isStop = false;
			m_priority = priority;
		}

		override public void Update() {
			// Nothing to do before SendRequest has created a WWW, or after a finish path has set
			// m_isStop.
			if (null == www || m_isStop) {
				return;
			}

			if (null == m_errorHandler) {
				return;
			}

			// A finished response may carry a new one-time token and file version; reading them
			// here lets the next request built by WWWFactory use them.
			if (www.isDone) {
				//isDone時はwwwオブジェクトを介する必要なし
				www.UpdateOneTimeToken();
			} else {
				// Compares against the previous frame's progress; any change resets the stall
				// timer.
				if (m_wwwProgress == www.progress) {
					//処理中に進捗がない場合時間を加算する
					m_timeoutSec += UnityEngine.Time.deltaTime;
					if (m_timeoutSec >= TIMEOUT_SECONDS) {
						/// オートリトライが設定されている場合
						m_error(null);
						// Auto-retry is limited by the job's counter: with maxAutoRetryNum 3,
						// timeouts seen at counts 0, 1 and 2 retry, and the fourth shows the
						// dialog.
						if (m_data.isAutoRetry) {
							// AutoRetry waits one frame, so HttpManager.Retry runs after this
							// method has disposed and nulled www below; a synchronous retry would
							// have its new WWW cleared at once.
							if (m_data.autoRetryCnt < m_data.maxAutoRetryNum) {
								//オートリトライを掛ける
								HttpManager.Instance.StartCoroutine(AutoRetry());
								m_data.autoRetryCnt++;
							} else {
								//オートリトライ回数が規定値に達たので、エラーダイアログを表示する
								HttpManager.Instance.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login("E30000", "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。"));
							}
						} else {
							m_errorHandler.Timeout();
						}
						// Stopping and releasing the WWW on every timeout path keeps later Updates
						// from counting again.
						m_isStop = true;

						if (m_www != null) {
							m_www.Dispose();
						}
						www = null;
						m_wwwProgress = 0f;
						m_timeoutSec = 0f;
						return;
					}
				} else {
					m_timeoutSec = 0f;
				}

				m_wwwProgress = www.progress;
			}

			bool isError = !string.IsNullOrEmpty(www.error);
			if (isError || www.isDone) {
				isError = m_errorHandler.CheckError(www);
			}
			if (isError) {
				//エラー発生
				//エラーログ出力
				PutErrorLog(www);
				// The error callback fires before m_isStop is set, and the request stays current
				// in the queue until it is retried or aborted.
				m_error(www);
				m_isStop = true;
				if (m_data != null) {

					// Zero downloaded bytes take the retry or dialog path, while a received error
					// body goes to the job's OnErrorResponce instead.
					if (www.bytesDownloaded == 0) {
						// 0バイトでエラーと言うことは通信ができていなさそうであ～る
						// オートリトライが設定されている場合
						if (m_data.isAutoRetry) {
							if (m_data.autoRetryCnt < m_data.maxAutoRetryNum) {
								//オートリトライを掛ける
								HttpManager.Instance.StartCoroutine(AutoRetry());
								m_data.autoRetryCnt += 1;
							} else {
								//オートリトライ回数が規定値に達たので、エラーダイアログを表示する
								HttpManager.Instance.StartCoroutine(
									Menu_ErrorDialog.CreateInstance.Setup_Login("E30000", "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。")
								);
							}
						} else {
							// Without auto-retry, a retry dialog is shown immediately.
							HttpManager.Instance.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Retry());
						}
					} else {
						m_data.OnErrorResponce(www);
					}
				}
				if (m_www != null) {
					m_www.Dispose();
				}
				www = null;
				m_wwwProgress = 0f;
				m_timeoutSec = 0f;
			} else if (www.isDone) {
				//通常終了
				HttpSystemUtility.Log("WWW OK! : " + www.url);

				// When present, the Scramble-Date header updates HttpManager's last connection
				// time and the server time sync.
				if (www.responseHeaders.ContainsKey("Scramble-Date")) {
					string scrambleDateValue = www.responseHeaders["Scramble-Date"];
					HttpManager.Instance.SetLastConnectionTime(long.Parse(scrambleDateValue));
					SyncWWWHeadersTime(www);
				}

				m_data.OnReceiveResponce(www);
				// If the job flags the parsed response as an error, the error callback fires and
				// m_complete is skipped, so the queue keeps this request current.
				if (m_data.responceError) {
					m_error(www);
					m_isStop = true;
				}

				if(m_www != null){
					m_www.Dispose();
				}
				www = null;
				m_wwwProgress = 0f;
				m_timeoutSec = 0f;

				// Completion is signalled last, after the WWW is released, because the queue's
				// ended callback calls Term on this request.
				if (!m_data.responceError) {
					m_complete();
				}
			}
		}

		/// <summary>
		/// Runs as a coroutine on HttpManager, so the retry does not depend on this request's
		/// Update being called.
		/// </summary>
		IEnumerator AutoRetry() {
			yield return null;
			HttpManager.Instance.Retry();
		}

        /// <summary>
        /// Finds the Scramble-Date header by case-insensitive key, parses its trimmed value as a
        /// long and passes it multiplied by 1000 to ServerSyncTimeUtil; for example "12345" becomes
        /// 12345000. Any exception, such as a parse failure, is swallowed.
        /// </summary>
        private void SyncWWWHeadersTime(WWW _www) {
			if (null == _www || null == _www.responseHeaders) {
                return;
            }
            try
            {
                ServerSyncTimeUtil.isSyncServerTime = false;
                long currentTime = UnixTime.Now.Unix;
                foreach (string key in _www.responseHeaders.Keys)
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        continue;
                    }
                    if (key.ToLower().Equals("scramble-date"))
                    {
                        currentTime = long.Parse(_www.responseHeaders[key].Trim());
                        ServerSyncTimeUtil.SyncServerTime((ulong)(currentTime * 1000l));
                        break;
                    }
                }
                ServerSyncTimeUtil.isSyncServerTime = false;
            }
            catch (Exception) {
                // Ignore
            }
        }

        /// <summary>
        /// Drops only the job and header; the callbacks and the error handler stay set.
        /// </summary>
        public override void Term() {
			m_data = null;
			m_header = null;
		}

		/// <summary>
		/// Empty here; subclasses override it to create the WWW, and Retry and SetEndedCallback
		/// rely on that override to start a transfer.
		/// </summary>
		override public void SendRequest() {
		}

		/// <summary>
		/// Fires the completion callback first, which in the queue runs Term, then clears the WWW
		/// reference, job and header.
		/// </summary>
		override public void Abort() {
			m_complete();

			www = null;
			m_data = null;
			m_header = null;
			m_isStop = false;
		}

		/// <summary>
		/// Starts a fresh transfer with the same job and header; the job's auto-retry counter is
		/// not reset here.
		/// </summary>
		override public void Retry() {
			www = null;
			m_isStop = false;
			SendRequest();
		}

		/// <summary>
		/// Storing the completion callback also calls SendRequest, so this call is what starts the
		/// transfer.
		/// </summary>
		override public void SetEndedCallback(OnComplete callback) {
			base.SetEndedCallback(callback);
			m_complete = callback;
			SendRequest();
		}

		override public void SetOnErrorCallback(OnError callback) {
			base.SetOnErrorCallback(callback);
			m_error = callback;
		}

        /// <summary>
        /// Logs URL, error text and body into a StringBuilder presized to their lengths plus 80
        /// characters for the fixed labels. The body comes from WWWFactory.ParseBytesToString,
        /// which yields null when hash checking fails, and a null body appends nothing.
        /// </summary>
        private void PutErrorLog(WWW www) {
			string recvAllText = WWWFactory.ParseBytesToString(www);

			int logLength = 0;

			logLength += www.url.Length;
			logLength += null != www.error ? www.error.Length : 0;
			logLength += string.IsNullOrEmpty(recvAllText) ? 0 : recvAllText.Length;
			logLength += 80; // fixed log length.

			var builder = new System.Text.StringBuilder(logLength);

			builder.Append("WWW ERROR! : \n");
			builder.Append(www.url).Append("\n");
			builder.Append(www.error).Append("\n");
			builder.Append(recvAllText).Append("\n");

			HttpSystemUtility.Log(builder.ToString());

			Dictionary<string, string>  header_dictionary = HttpManager.Instance.GetHttpHeader().Get();
			string cookie = string.Empty;
			header_dictionary.TryGetValue("Cookie", out cookie);
		}
	}
}
