using System;
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	//ショップの並び(ガチャ、月次ポイント、ログインボーナス、ストーンパック、、、、を出す順）
	//[get]api/shop/informations
	/// <summary>
	/// ショップシーンの表示順データクラス
	/// </summary>
	[System.Serializable]
	public class ShopOrderData : AbstractData
	{
		/// <summary>
		/// ショップ名
		/// </summary>
		[SerializeField]
		public string name;


		/// <summary>
		/// Masterのキー文字列を返す.
		/// OrderDataのキーとしてnameを使用している
		/// </summary>
		/// <value>The primary key.</value>
		public override string PrimaryKey
		{
			// The name is the key, so two orders with the same name share one key.
			get { return name; }
		}
		/// <summary>
		/// 常にtrueを返す
		/// </summary>
		/// <returns><c>true</c>, if match was ised, <c>false</c> otherwise.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			// Every search matches. A lookup therefore returns whichever entry it meets first,
			// whatever the search name.
			return true;
		}
	}
}
