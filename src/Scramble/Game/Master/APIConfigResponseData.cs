/*
 * Holds the server configuration reply as one pool entry. This covers API, file and Photon
 * addresses, host name, feature flags and review or contract URLs.
 */
namespace Scramble.Game.Master
{
	using System;
	using UnityEngine;
	
	/// <summary>API設定レスポンスデータ</summary>
	[System.Serializable]
	public class APIConfigResponseData : AbstractData
	{
		/// <summary>APIサーバー</summary>
		[SerializeField]
		public string api_server;
		
		/// <summary>ファイルサーバー</summary>
		[SerializeField]
		public string file_server;
		
		/// <summary>PUNサーバー</summary>
		[SerializeField]
		public string photon_address;
		
		/// <summary>サーバーのインデックス</summary>
		[SerializeField]
		public int photon_auth_index;
		
		/// <summary>host名</summary>
		[SerializeField]
		public string host_name;
		
		/// <summary>スマートビート機能</summary>
		[SerializeField]
		public bool available_smart_beat;

		/// <summary>会員規約URL</summary>
		[SerializeField]
		public string contract_url;

		/// <summary>ストアレビューページURL</summary>
		[SerializeField]
		public string store_review_url;
		
		/// <summary>レビューページを表示するかどうか?</summary>
		[SerializeField]
		public bool is_show_review;
		
		
	
		/// <summary>コンストラクタ</summary>
		public APIConfigResponseData()
		{
		}


		/// <summary>プライマリーキー</summary>
		public override string PrimaryKey
		{
			// The key comes from Index, which AbstractList.SetData sets to the entry's array
			// position. Configs set in one call are keyed "0", "1" and so on.
			get { return Index.ToString(); }
		}


		/// <summary>等価比較をとる</summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			// Every query matches, so any IsMatch-based search returns the first entry it reaches.
			bool ret = true;
			return ret;
		}
	}
}
