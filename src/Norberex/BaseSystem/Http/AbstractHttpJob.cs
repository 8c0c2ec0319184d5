/*
 * Describes one server request for the HTTP layer: target URL, request type, form parameters, an
 * optional JSON payload object and retry state. HttpManager reads requestType to choose the
 * request class. Subclasses implement OnReceiveResponce and OnErrorResponce to consume the result,
 * and SetEndedCallback stores a completion callback for the assembly's request code.
 */
using System.Collections.Generic;
using Norberex.BaseSystem.Http;
using UnityEngine;

namespace Norberex.BaseSystem.Http
{
	/// <summary>
	/// サーバー通信用ジョブ
	/// </summary>
	public abstract class AbstractHttpJob
	{
		internal delegate void OnJobComplete();		//< 通信終了コールバック

		/// <summary>
		/// Internal, so only code in this assembly can set or invoke it. SetEndedCallback replaces
		/// any earlier callback instead of adding to it.
		/// </summary>
		internal OnJobComplete m_jobComplete;		//< ジョブ終了通知コールバック

		private Dictionary<string, string> m_param;				//< リクエスト時に送るパラメーター
		private AbstractHttpJsonRequestParam m_paramToJson;	//< json型のでサーバーに送信するようのデータ
		private string m_url;										//< 送信先URL
		private eRequestType m_requestType;							//< リクエストタイプ

		private bool m_responceError;						//< レスポンスエラーが起きたか
		private int m_autoRetryCnt; 						//< 自動リトライ回数
		/// <summary>
		/// Defaults to 1; only subclasses can change it, through the protected setter.
		/// </summary>
		private int m_maxAutoRetryNum = 1;					//< リトライ回数最大
		private bool m_isAutoRetry; 						//< 自動リトライの処理中か

		public enum eRequestType
		{
			GET,		//< get接続
			POST,		//< post接続
			JSON_POST,	//< json接続
			/// <summary>
			/// HttpManager maps this value to GetHttpWebRequest instead of the WWW-based
			/// GetHttpRequest.
			/// </summary>
			GET_WEBREQUEST		//< get接続
		}



		/// <summary>
		/// サーバーレスポンスを受け取る
		/// </summary>
		internal abstract void OnReceiveResponce(object obj);

		/// <summary>
		/// サーバーのエラーレスポンスを受け取る
		/// </summary>
		internal abstract void OnErrorResponce(object obj);

		public AbstractHttpJob(string url, eRequestType requestType, Dictionary<string, string> param = null, AbstractHttpJsonRequestParam jsonParam = null)
		{
			this.url = url;
			this.requestType = requestType;

			// The pairs are copied into a new dictionary, so later changes to the caller's
			// dictionary do not reach the job, and a null argument leaves it empty. The JSON
			// object is kept by reference.
			this.param = new Dictionary<string, string>();
			this.paramToJson = jsonParam;
			if (param != null) {
				foreach (var i in param) {
					this.param.Add(i.Key, i.Value);
				}
			}
		}

		public Dictionary<string, string> param
		{
			get { return m_param; }
			internal set { m_param = value; }
		}

		public AbstractHttpJsonRequestParam paramToJson
		{
			get { return m_paramToJson; }
			internal set { m_paramToJson = value; }
		}

		public string url
		{
			get { return m_url; }
			internal set { m_url = value; }
		}

		public eRequestType requestType
		{
			get { return m_requestType; }
			internal set { m_requestType = value; }
		}

		public bool responceError 
		{
			get { return m_responceError; }
			internal set { m_responceError = value; }
		}

		public int autoRetryCnt 
		{
			get { return m_autoRetryCnt; }
			set { m_autoRetryCnt = value; }
		}

		public bool isAutoRetry 
		{
			get { return m_isAutoRetry; }
			protected set { m_isAutoRetry = value; }
		}

		public int maxAutoRetryNum 
		{
			get { return m_maxAutoRetryNum; }
			protected set { m_maxAutoRetryNum = value; }
		}

		/// <summary>
		/// 通信終了の通知を受け取ります
		/// </summary>
		/// <param name="callback">Callback.</param>
		internal void SetEndedCallback(OnJobComplete callback)
		{
			m_jobComplete = callback;
		}
	}

	/// <summary>
	/// 送信前にJsonに変換する処理のパラメーター辞書用
	/// </summary>
	[System.Serializable]
	public class AbstractHttpJsonRequestParam
	{

	}

}
