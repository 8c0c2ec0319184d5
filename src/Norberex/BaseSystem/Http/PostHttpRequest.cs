/*
 * Sends the job's string parameters as a form POST, building the WWW directly rather than through
 * WWWFactory. Only the merged request headers plus the local master version and login time are
 * attached, without the token, app version or hash headers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Norberex.BaseSystem.Http {
	public class PostHttpRequest : PostHttpRequestBase {
		public PostHttpRequest() {
		}

		public override void SendRequest() {
			Post(m_data.url, m_data.param, m_header);
		}

		protected void Post(string url, Dictionary<string, string> post, AbstractHttpHeader header) {
			HttpSystemUtility.Log("[POST]");

			//ヘッダー定義
			Dictionary<string, string> headers = GenerateHeader(header);
			WWWForm form = new WWWForm();

			// パエラメーターは不要になったPOSTするが、
			// マスターリスト等一部の対応先において現在はPOSTの中身が0バイトでは
			// 通信に失敗する為、所謂ダミーデータとして、偶発的にユニーク成る
			// 文字列を現時点での日時から算出して挿入する。
			if (null == post || 0 >= post.Count) {
				// The caller's dictionary is not modified; a new one with a single dummy entry
				// replaces the local reference.
				post = new Dictionary<string, string> (1);
				post.Add("dummy", System.DateTime.Now.Ticks.ToString());
			}

			foreach (KeyValuePair<string, string> pair in post) {
				form.AddField(pair.Key, pair.Value);
			}

			if (null == headers) {
				headers = new Dictionary<string, string>();
			}
			// Indexer assignment overwrites any value the request header already had for these
			// keys.
			headers[Apis.LOCAL_MASTER_VERSION_KEY] = Apis.LOCAL_MASTER_VERSION;
			headers[Apis.USER_LOGIN_TIME_KEY] = Apis.USER_LOGIN_TIME;

			www = new WWW(url, form.data, headers);
		}
	}
}
