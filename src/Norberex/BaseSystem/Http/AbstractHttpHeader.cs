using System.Collections.Generic;
using Norberex.BaseSystem.Http;

namespace Norberex.BaseSystem.Http
{
	/// <summary>
	/// ヘッダー設定情報
	/// </summary>
	public abstract class AbstractHttpHeader
	{
		/// <summary>
		/// サーバー通信に付随するヘッダー情報
		/// </summary>
		protected Dictionary<string, string> m_headers;

		/// <summary>
		/// ゲームヘッダー情報作成
		/// </summary>
		public abstract void SetupDefaultHeader();
		
		/// <summary>
		/// The dictionary exists from construction, so Remove can rely on it being non-null.
		/// </summary>
		protected AbstractHttpHeader()
		{
			m_headers = new Dictionary<string, string>();
		}

		/// <summary>
		/// ヘッダー情報に追加
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public virtual void Set(string key, string value)
		{
			if (m_headers == null) {
				m_headers = new Dictionary<string, string>();
			}

			// Overwrites an existing key instead of throwing on a duplicate.
			if (m_headers.ContainsKey(key)) {
				m_headers[key] = value;
			} else {
				m_headers.Add(key, value);
			}
		}

		/// <summary>
		/// ヘッダー情報からデータを取得
		/// </summary>
		/// <returns>The get.</returns>
		public virtual Dictionary<string, string> Get()
		{
			// Returns the live dictionary, not a copy; callers that change it change this header
			// object.
			return m_headers;
		}
		
		/// <summary>
		/// ヘッダー情報からデータを削除
		/// </summary>
		/// <param name="key">Key.</param>
		public void Remove (string key)
		{
			if (m_headers.ContainsKey(key)) {
				m_headers.Remove(key);
			}
		}
	}
}
