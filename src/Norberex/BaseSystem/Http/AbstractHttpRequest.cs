using Norberex.BaseSystem.Http;
using UnityEngine;

namespace Norberex.BaseSystem.Http
{
	/// <summary>
	/// サーバー通信の最終形態
	/// </summary>
	public abstract class AbstractHttpRequest
	{
		//responseを受け取るためのdelegate
		public delegate void OnComplete();
		/// <summary>
		/// Base setters are empty, so subclasses must store these delegates themselves for them to
		/// be used.
		/// </summary>
		protected OnComplete m_complete;
		public delegate void OnError(object www);
		protected OnError m_error;

		/// <summary>
		/// 通信を終了したことをジョブに通知するcallbackをセット
		/// </summary>
		/// <param name="callback">Callback.</param>
		public virtual void SetEndedCallback(OnComplete callback) {}


		/// <summary>
		/// 通信エラーを通知するcallbackをセット
		/// </summary>
		/// <param name="callback">Callback.</param>
		public virtual void SetOnErrorCallback(OnError callback) {}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="header">Header.</param>
		public abstract void Init(AbstractHttpJob data, AbstractHttpHeader header, AbstractHttpErrorHandler error, ThreadPriority priority);

		/// <summary>
		/// 更新
		/// </summary>
		public abstract void Update();


		/// <summary>
		/// 後処理
		/// </summary>
		public abstract void Term();


		/// <summary>
		/// 通信開始
		/// </summary>
		public abstract void SendRequest();

		/// <summary>
		/// 通信を回収
		/// </summary>
		public abstract void Abort();

		/// <summary>
		/// サーバー通信再送
		/// </summary>
		public abstract void Retry();

		/// <summary>
		/// 進捗取得
		/// </summary>
		public virtual float Progress() { return 0.0f; }
	}
}
