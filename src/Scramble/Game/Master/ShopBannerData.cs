/*
 * Holds one shop banner with its image URL, shop type and open window, and lets a list find it by
 * int id.
 */
using System;
using UnityEngine;
using Scramble.Lib.Util;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ShopBannerData : AbstractData
	{
		[SerializeField] public int				id;				// バナーID(固定値)
		[SerializeField] public string			url;			// バナー画像のURL
		[SerializeField] public int				shop_type;		// ショップ区分
		[SerializeField] public long		    started_at;		// 公開開始日時
		[SerializeField] public long		    finished_at;	// 公開終了日時

		public ShopBannerData() {}

		// プロパティ.
		public override string PrimaryKey
		{
			get{ return this.id.ToString(); }
		}

		public DateTime Open_At_Date
		{
			// Converted from the stored Unix value through UnixTime.FromUnixTime on each read.
			get{ return UnixTime.FromUnixTime( this.started_at ); }
		}
		public DateTime Closed_At_Date
		{
			get{ return UnixTime.FromUnixTime( this.finished_at ); }
		}

		public override bool IsMatch( string searchObject, object obj )
		{
			bool ret = false;
			switch( searchObject )
			{
			case "id":
				// obj is unboxed as int, so a string id throws InvalidCastException; other options
				// give false.
				ret = (int)obj == this.id ? true : false;
				break;
			default:
				break;
			}
			return ret;
		}

	}

}
