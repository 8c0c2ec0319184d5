/*
 * Serves as the scene-wide HTTP front end. EnqQueue turns each job into a request object chosen by
 * the job's request type, initialises it with the current header, error handler and priority, and
 * hands it to an HttpRequestQueue that Update advances every frame. The queue reports errors and
 * endings through two private methods, which forward to callbacks set by other code. Because Init
 * receives whatever header and handler are set at that moment, set them before queueing jobs. The
 * class also keeps the last two server times and offers a coroutine that waits for network
 * reachability.
 */
using UnityEngine;
using System.Collections;
using Norberex.BaseSystem.Http;
using Norberex.BaseSystem.Http.WebRequest;
using Scramble.Lib.Util;

namespace Norberex.BaseSystem.Http
{

	/// <summary>
	/// 通信管理
	/// </summary>
	public class HttpManager : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake by the first instance, and cleared in OnDestroy only if it still refers to
		/// that instance.
		/// </summary>
		private static HttpManager m_instance;

		private HttpRequestQueue m_requestQueue;							//< サーバー通信するジョブを複数管理する
		private AbstractHttpHeader m_headers;								//< ヘッダーにつける情報を管理する

		public delegate void OnEndedAllCallback();							//< 通信終了したという通知を行うdelegate
		private OnEndedAllCallback m_endedAllCallback;						//< 通信終了したという通知を行うdelegate定義

		public delegate void OnErrorCallback(object www);					//< 通信エラーの通知を行うdelegate
		private OnErrorCallback m_onErrorCallback;							//< 通信エラーの通知を行うdelegate定義
		private ThreadPriority m_priority = ThreadPriority.High;			//< 通信の優先度
		private AbstractHttpErrorHandler m_errorHandler;

		private System.DateTime m_datetime;									//< 最終通信時間
		private System.DateTime m_prevDateTime;								//< 前回の最終通信時間

		public static HttpManager Instance
		{
			get { return m_instance; }
		}

		public ThreadPriority priority
		{
			get { return m_priority; }
			set { m_priority = value; }
		}

		/// <summary>
		/// 通信ジョブを個々に配置する
		/// </summary>
		/// <param name="job">Job.</param>
		public void EnqQueue(AbstractHttpJob job)
		{
			if (job == null) {
				return;
			}
			AbstractHttpRequest request = null;
			// Each enum value maps to one request class; the request object, not the job, does the
			// sending.
			switch (job.requestType) {
			case AbstractHttpJob.eRequestType.GET:
				request = new GetHttpRequest();
				break;
			case AbstractHttpJob.eRequestType.POST:
				request = new PostHttpRequest();
				break;
			case AbstractHttpJob.eRequestType.JSON_POST:
				request = new JsonPostHttpRequest();
				break;
			case AbstractHttpJob.eRequestType.GET_WEBREQUEST:
				request = new GetHttpWebRequest();
				break;
			}
			// The header object is shared, not copied, and GetHttpRequest reads its entries only
			// when it sends.
			request.Init(job, GetHttpHeader(), m_errorHandler, m_priority);
			m_requestQueue.EnqRequest(request);
		}

		/// <summary>
		/// エラー時コールバック設定
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetErrorCallback(OnErrorCallback callback)
		{
			m_onErrorCallback = callback;
		}

		/// <summary>
		/// 全部のジョブが終わった時コールバック
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void SetEndedAllCallback(OnEndedAllCallback callback)
		{
			m_endedAllCallback = callback;
		}

		/// <summary>
		/// 通信を強制的に終了
		/// </summary>
		public void Abort()
		{
			m_requestQueue.Abort();
		}

		/// <summary>
		/// 通信をリトライ
		/// </summary>
		public void Retry()
		{
			m_requestQueue.Retry();
		}

		/// <summary>
		/// ヘッダー情報
		/// </summary>
		/// <param name="headers">Headers.</param>
		public void SetHttpHeader(AbstractHttpHeader headers)
		{
			// Passing null clears the header. Otherwise SetupDefaultHeader runs on every call,
			// filling in the default entries.
			m_headers = headers;
			if (m_headers == null) {
				return;
			}
			m_headers.SetupDefaultHeader();
		}

		public void SetHttpErrorHandler(AbstractHttpErrorHandler errorHandler)
		{
			m_errorHandler = errorHandler;
		}

		/// <summary>
		/// 通信で使うヘッダー情報を取得
		/// </summary>
		/// <returns>The http header.</returns>
		public AbstractHttpHeader GetHttpHeader()
		{
			return m_headers;
		}

		/// <summary>
		/// ネットワーク通信状態を
		/// </summary>
		/// <returns><c>true</c>, if connecting now was ised, <c>false</c> otherwise.</returns>
		public bool IsConnectingNow()
		{
			return m_requestQueue.IsWorking();
		}

		/// <summary>
		/// 通信時刻用
		/// </summary>
		/// <returns>The last connection time.</returns>
		public long GetLastConnectionTime()
		{

			return new UnixTime(m_datetime).Unix;
		}

		/// <summary>
		/// 通信時刻を更新
		/// </summary>
		/// <returns>The last connection time.</returns>
		public void SetLastConnectionTime(long unixtime)
		{
			// The current time moves into the previous slot first, so calls with 100 and then 200
			// leave previous at 100 and current at 200.
			m_prevDateTime = m_datetime;
			m_datetime = new UnixTime(unixtime).Date;
		}


		public long GetPrevLastConnectionTime()
		{
			return new UnixTime(m_prevDateTime).Unix;
		}

		/// <summary>
		/// 進捗取得
		/// </summary>
		/// <returns>The progress.</returns>
		public float Progress()
		{
			return m_requestQueue.Progress();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// A second instance reports through SingletonError and leaves the existing singleton,
			// queue and factories untouched.
			if (m_instance != null) {
				SingletonError.MultipleError(this, true);
				return;
			}
			if (m_requestQueue == null) {
				m_requestQueue = CreateRequestQueue();
			}
			// Installs the default WWW creator and parser on the static factory before the
			// instance becomes visible through Instance.
			WWWFactory.creator = new WWWDefault.WWWCreator();
			WWWFactory.parser = new WWWDefault.WWWParser();
			m_instance = this;
		}

		/// <summary>
		/// 終了時（削除するときに呼ばれる）
		/// </summary>
		private void OnDestroy()
		{
			if (m_instance == this) {
				m_instance = null;
			}
		}

		/// <summary>
		/// ジョブキューを作成する
		/// </summary>
		/// <returns>The request queue.</returns>
		private HttpRequestQueue CreateRequestQueue()
		{
			// Init runs before the callbacks are attached, and the queue is returned ready for
			// Update.
			HttpRequestQueue queue = new HttpRequestQueue();
			queue.Init();
			queue.SetOnErrorCallback(ErrorCallback);
			queue.SetEndedCallback(EndedQueueCallback);
			return queue;
		}

		/// <summary>
		/// ジョブキューの更新
		/// </summary>
		private void Update()
		{
			if (m_requestQueue != null) {
				m_requestQueue.Update();
			}
		}

		/// <summary>
		/// エラーだったら
		/// </summary>
		/// <param name="www">Www.</param>
		private void ErrorCallback(object www)
		{
			HttpSystemUtility.Log("ErrorCallback");
			if (m_onErrorCallback == null) {
				return;
			}
			m_onErrorCallback(www);
		}

		/// <summary>
		/// ジョブキューの処理が終了していたら
		/// </summary>
		/// <param name="queue">Queue.</param>
		private void EndedQueueCallback(HttpRequestQueue queue)
		{
			// This runs every time the queue reports an end, but the all-ended callback fires only
			// once GetIsAllSended is true.
			if (queue.GetIsAllSended() && m_endedAllCallback != null) {
				m_endedAllCallback();
			}
		}

		#region

		/// <summary>
		/// True whenever reachability is anything but NotReachable; this shows that a network path
		/// exists, not that the server responds.
		/// </summary>
		public bool IsConectionOK {
			get {
				return Application.internetReachability != NetworkReachability.NotReachable;
			}
		}

		/// <summary>
		/// A coroutine that checks reachability once per frame. While offline, it opens the
		/// connection-setting error dialog and skips further checks until the dialog's close
		/// callback clears the flag. Once online, it calls onConnected if one was given, then ends.
		/// </summary>
		public IEnumerator CheckNetworkConnectionSetting(System.Action onConnected = null)
		{
			var isShowingConnectError = false;
			Menu_ErrorDialog dlg = null;

			while (true) {
				if (!isShowingConnectError) {
					if (!IsConectionOK) {
						isShowingConnectError = true;
						dlg = Menu_ErrorDialog.CreateInstance;
						dlg.Setup_ConnectSettingError(onCloseComplete:
							() => {
								dlg.OnClose();
								isShowingConnectError = false;
							});
					} else {

						if (onConnected != null) {
							onConnected();
						}
						break;
					}
				}
				yield return null;
			}
		}

		#endregion		

			
	}
}
