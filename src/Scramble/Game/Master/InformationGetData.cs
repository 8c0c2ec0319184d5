using UnityEngine;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	/// <summary>
	/// インフォメーションマスタ
	/// </summary>
	[Serializable]
	public class InformationGetData : AbstractData
	{
		/// <summary>
		/// システムが持っているお知らせリソースの一意なID
		/// </summary>
		[SerializeField]
		public int id;

		/// <summary>
		/// 赤！
		/// </summary>
		[SerializeField]
		public int bridge_id;

		/// <summary>
        /// 何日間の間お知らせを表示するのか
		/// </summary>
		[SerializeField]
		public int display_day;

		/// <summary>
		/// 優先順位
		/// </summary>
		[SerializeField]
		public int priority;

		/// <summary>
		/// The name fisnished_at must match the incoming field name as it is, so renaming it would
		/// stop the value from being filled.
		/// </summary>
		[SerializeField]
		public DateTime started_at;

		/// <summary>
		/// 終了日時
		/// </summary>
		[SerializeField]
		public DateTime fisnished_at;
		/// <summary>
		/// 表示URL
		/// </summary>
		[SerializeField]
		public string webview_url;

		/// <summary>
		/// 一意を表すキー文字列を返します。
		/// </summary>
		/// <value></value>
		public override string PrimaryKey
		{
			get
			{
				return id.ToString();
			}
		}

		/// <summary>
		/// 一意を表すキーを指定したオブジェクトと比較します。
		/// </summary>
		/// <param name="searchObject"></param>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool IsMatch(string searchObject, object obj)
		{

			switch (searchObject)
			{
				case "id":
				{
					// ToString lets both int and string ids match, but a null obj throws.
					return (obj.ToString() == PrimaryKey);
				}
				default:
				{
					return false;
				}
			}
		}
	}
}
