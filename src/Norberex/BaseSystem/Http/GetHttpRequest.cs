using System.Collections.Generic;
using UnityEngine;

namespace Norberex.BaseSystem.Http
{
	public class GetHttpRequest : HttpRequest
	{

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="header">Header.</param>
		/// <param name="errorHandler">Error handler.</param>
		/// <param name="priority">Priority.</param>
		public override void Init(AbstractHttpJob data, AbstractHttpHeader header, AbstractHttpErrorHandler errorHandler, ThreadPriority priority)
		{
			base.Init(data, header, errorHandler, priority);
		}

		public override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// 後処理
		/// </summary>
		public override void Term()
		{
			base.Term();
		}

		/// <summary>
		/// リクエスト開始
		/// </summary>
		public override void SendRequest()
		{
			// Every pair is appended, key then value, with no separator or encoding added.
			string param = string.Empty;
			foreach (KeyValuePair<string, string> d in m_data.param) {
				param += d.Key + d.Value;
			}
			HttpSystemUtility.Log(param);
			Get(m_data.url + param, m_header);
		}

		/// <summary>
		/// 通信を中断する
		/// </summary>
		public override void Abort()
		{
			base.Abort();
		}

		/// <summary>
		/// 通信終了コールバック設定
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override void SetEndedCallback(OnComplete callback)
		{
			base.SetEndedCallback(callback);
		}

		/// <summary>
		/// エラー通知コールバック設定
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override void SetOnErrorCallback(OnError callback)
		{
			base.SetOnErrorCallback(callback);
		}

		/// <summary>
		/// 進捗通知
		/// </summary>
		/// <returns>The progress.</returns>
		public override float Progress ()
		{
			return www.progress;
		}

		/// <summary>
		/// サーバーにget接続する処理
		/// </summary>
		/// <param name="url">URL.</param>
		/// <param name="header">Header.</param>
		private void Get(string url, AbstractHttpHeader header)
		{			
			HttpSystemUtility.Log("GET");
			// Writes the two keys into the shared header dictionary itself, so they remain on
			// every later request that uses it.
			Dictionary<string, string> dic = header.Get();

			if (dic == null) {
				dic = new Dictionary<string, string>(); 
			}

			//ここでMasterVersion 
			dic[Apis.LOCAL_MASTER_VERSION_KEY] = Apis.LOCAL_MASTER_VERSION;
			dic[Apis.USER_LOGIN_TIME_KEY] = Apis.USER_LOGIN_TIME;

			// A null body argument makes WWW send a GET request.
			www = new WWW(url, null, dic);
		}
	}
}
