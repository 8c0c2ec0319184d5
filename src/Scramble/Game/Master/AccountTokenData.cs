/*
 * Holds the gateway endpoint and native token as a single pool entry with a fixed key that matches
 * every search.
 */
namespace Scramble.Game.Master
{
	using System;
	using UnityEngine;

	/// <summary>企業アカウントに送るパラメーター暗号化に使用するトークン情報を保持</summary>
	[System.Serializable]
	public class AccountTokenData : AbstractData
	{
		/// <summary>GatewayEndPoint</summary>
		[SerializeField]
		public string gateway_end_point;
		
		/// <summary>ネイティブトークン</summary>
		[SerializeField]
		public string native_token;

		/// <summary>コンストラクタ</summary>
		public AccountTokenData()
		{
		}

		/// <summary>プライマリーキー</summary>
		public override string PrimaryKey
		{
			// Because the key is constant, SetData with several entries keeps only the last one.
			get { return "0"; }
		}

		/// <summary>等価比較をとる</summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
