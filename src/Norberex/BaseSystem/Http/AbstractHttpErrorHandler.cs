using Norberex.BaseSystem.Http;
using UnityEngine;

namespace Norberex.BaseSystem.Http
{
	/// <summary>
	/// http通信エラー対応
	/// </summary>
	public abstract class AbstractHttpErrorHandler
	{
		/// <summary>
		/// http通信レスポンスのエラーチェック
		/// </summary>
		/// <param name="error">Error.</param>
		public abstract bool CheckError(object error);

		/// <summary>
		/// タイムアウト
		/// </summary>
		public abstract void Timeout();
	}
}
