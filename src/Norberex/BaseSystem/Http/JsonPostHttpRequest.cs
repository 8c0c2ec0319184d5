/*
 * Sends the job's parameter object as a JSON POST body. The header object gets JSON content
 * headers only while GenerateHeader copies it. The body is serialized with JsonUtility and sent
 * through WWWFactory, which adds the token, version and optional hash headers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace Norberex.BaseSystem.Http {
	public class JsonPostHttpRequest : PostHttpRequestBase {
		public JsonPostHttpRequest() {
		}

		public override void SendRequest() {
			JsonPost(m_data.url, m_data.paramToJson, m_header);
		}

		protected void JsonPost(string url, AbstractHttpJsonRequestParam jsonPost, AbstractHttpHeader header) {
			// ヘッダー定義
			header.Set("Content-Type", "application/json");
			header.Set("charaset", "utf8");
			Dictionary<string, string> headers = GenerateHeader(header);
			// Removed right after copying, so later requests using the same header object do not
			// inherit them.
			header.Remove("Content-Type");
			header.Remove("charaset");

			// postデータをjsonへ変換.
			string jsonData = string.Empty;
			if (jsonPost != null) {
				jsonData = JsonUtility.ToJson(jsonPost);
			} else {
				// With no parameter object, a JSON body holding a tick value is sent, so the body
				// is never empty.
				jsonData = "{\"dummy\":\"" + System.DateTime.Now.Ticks + "\"}";
			}
			byte[] postData = Encoding.UTF8.GetBytes(jsonData);

			// If WWWFactory has no creator this yields null, and Update then does nothing for this
			// request.
			www = WWWFactory.Create(url, postData, headers);
		}
	}
}
