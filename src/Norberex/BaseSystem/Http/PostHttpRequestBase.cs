using UnityEngine;
using System;
using System.Collections.Generic;

namespace Norberex.BaseSystem.Http {
	public class PostHttpRequestBase : HttpRequest {
		public PostHttpRequestBase() {
		}

		public override void Init(AbstractHttpJob data, AbstractHttpHeader header, AbstractHttpErrorHandler errorHandler, ThreadPriority priority) {
			base.Init (data, header, errorHandler, priority);
		}

		public override void Update() {
			base.Update ();
		}

		public override void Term() {
			base.Term ();
		}

		public override void Abort() {
			base.Abort();
		}

		public override void SetEndedCallback(OnComplete callback) {
			base.SetEndedCallback (callback);
		}

		public override void SetOnErrorCallback(OnError callback) {
			base.SetOnErrorCallback (callback);
		}

		/// <summary>
		/// Starts from a fresh WWWForm's default headers, then copies the request header over them,
		/// so a key present in both takes the request header's value. The dictionary is presized to
		/// the sum of both counts, and header must not be null.
		/// </summary>
		protected Dictionary<string, string> GenerateHeader(AbstractHttpHeader header) {
			var postHeader = new WWWForm();
			var requestHeader = header.Get();

			var headers = new Dictionary<string, string>(postHeader.headers.Count + requestHeader.Count);

			//postheaderの構造体KeyValuepairが呼び出し元のプロジェクトで定義されていない場合の対応
			foreach (var kv in postHeader.headers) {
				headers[Convert.ToString(kv.Key)] = Convert.ToString(kv.Value);
			}

			foreach (var kv in requestHeader) {
				headers[kv.Key] = kv.Value;
			}

			return headers;
		}
	}
}
