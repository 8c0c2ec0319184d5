using UnityEngine;
using System;

namespace Scramble.Game.Master
{
	#region サーバー返却値用
	/// <summary>
	/// Card prices data.
	/// </summary>
	[Serializable]
	public class CardPricesData : AbstractData
	{
		//=============================================
		// アセットバンドルから受け取る部分
		//=============================================

		/// <summary>The identifier.</summary>
		[SerializeField]
		public int id;

		/// <summary>The currency_type.</summary>
		[SerializeField]
		public int currency_type;

		/// <summary>The price_table_id.</summary>
		[SerializeField]
		public int price_table_id;

		/// <summary>The count.</summary>
		[SerializeField]
		public int count;

		/// <summary>The price.</summary>
		[SerializeField]
		public int price;
		#region property
		// プロパティ
		public override string PrimaryKey { get { return this.id.ToString(); } }
		#endregion

		/// <summary>Determines whether this instance is match the specified searchObject obj.</summary>

		/// <returns><c>true</c> if this instance is match the specified searchObject obj; otherwise, <c>false</c>.</returns>
		/// <param name="searchObject">Search object.</param>
		/// <param name="obj">Object.</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			switch (searchObject)
			{
				case "id":						// 対象となるカードID
						// The server sends price ids as strings, so obj must be a string here; the
						// cast throws on a boxed int.
						return (string)obj == this.id.ToString();	// serverより価格一覧取得時の ID は全て文字列なので一致チェックも文字列で行う
				case "price_table_id":			// 価格テーブル ID
						// Same rule: obj must be a string here.
						return (string)obj == this.price_table_id.ToString();
				case "currency_type":			// 通貨の種類
						// Same rule: obj must be a string here.
						return (string)obj == this.currency_type.ToString();
				default:
					return false;
			}
		}
	}
	#endregion
}
