/*
 * Defines the base API response and the envelope every reply is decoded into. The default Execute
 * uses reflection to add any public field holding AbstractData, alone or in an array, to
 * ServerDataPool. CommonResponse<T> wraps a message, a data payload and error_code, where "0"
 * means no error. Its isValidHash setter turns a failed integrity check into an error only when
 * the server reported none. ErrorHnaderResponse holds the fields the error dialogs read.
 */
using System;
using UnityEngine;
using Norberex.BaseSystem.Http;
using Scramble.Game.Master;

using CSVData = System.Collections.Generic.List<string>;



namespace Scramble.Lib.Api {
	[Serializable]
	public abstract class AbstractApiResponse {
		public virtual void Execute() {
			// Subclasses that override Execute without calling base skip this pass entirely.
			AbstractApiResponse.PerseAbstractDataResponses (this);
		}

		/// <summary>
		///   APIレスポンスに含まれるマスタデータの解析と ServerDataPoolへの格納
		/// </summary>
		/// <param name="resp">APIのレスポンス</param>
		static void PerseAbstractDataResponses(AbstractApiResponse resp) {
			var pool = ServerDataPool.Instance;

			// リフレクションを使って、ソース開発を楽にする
			System.Type classClientType = resp.GetType();
			System.Reflection.FieldInfo[] publicFieldInfos = classClientType.GetFields (
				System.Reflection.BindingFlags.Instance |
				System.Reflection.BindingFlags.Public);

			Type typeADMaspro = typeof(AbstractData);

			// APIのレスポンス型のうち、マスターデータを格納したプロパティを探索し、マスターデータを格納する
			foreach (var pInfo in publicFieldInfos) {
				var t = pInfo.FieldType;
				// For arrays the element type's base type is tested, and for other fields the
				// field type itself. An element type deriving from AbstractData at any depth
				// passes.
				var pt = t.IsArray?t.GetElementType().BaseType:t;
				if (pt != typeADMaspro && !pt.IsSubclassOf (typeADMaspro)) {
					continue;
				}
				if (t.IsArray) {
					// A null field value reaches AddData as null.
					pool.AddData ( (pInfo.GetValue (resp) as AbstractData[]) );
				} else {
					pool.AddData ( pInfo.GetValue (resp) as AbstractData );
				}
			}
		}
	}

	//レスポンスフォーマット定義
	[Serializable]
	public class CommonResponse<T> where T : AbstractApiResponse {
		[SerializeField]
		private string message = null;

		[SerializeField]
		private T data = default(T);

		[SerializeField]
		private string error_code = "0";

		public bool IsError {
			// Any code other than the string "0" counts as an error.
			get { return "0" != error_code; }
		}

		public string ErrorCode {
			get { return error_code; }
		}

		public string Message {
			get { return message; }
		}

		public T Data {
			get { return data; }
		}

		public bool isValidHash{
			// The getter returns true only when error_code equals "E30002".
			get{ return error_code == "E30002";}
			set{
				// For example, isValid false with error_code "0" becomes "E30002" with a generic
				// message. If the server already sent a code such as "E21202", that code stays.
				if(value == false && IsError == false){
					error_code = "E30002";
					message = "エラーが発生しました。";
				}
			}
		}
	}


	//ハンダー情報格納用
	[Serializable]
	public class ErrorHnaderResponse : AbstractApiResponse {
		[SerializeField]
		public int id;
		[SerializeField]
		public string title;
		[SerializeField]
		public string description;

		[SerializeField]
		public string link_url;
		[SerializeField]
		public string link_text1;
		[SerializeField]
		public string link_url1;
		[SerializeField]
		public string link_text2;
		[SerializeField]
		public string link_url2;
		[SerializeField]
		public int started_at;
		[SerializeField]
		public int finished_at;
	}

}
