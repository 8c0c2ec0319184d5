/*
 * Holds one owned card's serialized fields, including its unit id, exp, limit break count and a
 * flag, keyed by the card's own id. IsMatch supports only the "id" key, which compares obj, cast
 * to int, with that id.
 */
using UnityEngine;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Master
{
	/// <summary>ユーザー所有カード情報</summary>
	[System.Serializable]
	public class UserCardCompositeCardData : AbstractData
	{
		/// <summary>ユーザキャラID</summary>
		[SerializeField]public int id;

		/// <summary>ユニットID</summary>
		[SerializeField]public int unit_id;

		/// <summary>現在の経験値</summary>
		[SerializeField]public int exp;

		/// <summary>突破回数</summary>
		[SerializeField]public int limit_break;

		/// <summary>当たり</summary>
		[SerializeField]public bool is_great;
		
		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}
		
		/// <summary>指定された検索キーワードが一致するか</summary>
		/// <param name="searchObject">検索キーワード</param>
		/// <param name="obj">検索キーワード</param>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool success = false;
			
			switch (searchObject)
			{
			// Compares against the card's own id, not unit_id; any other key returns false.
			case "id":
				success = (((int)obj) == this.id) ? true : false;
				break;
			}
			return success;
		}
	}	
}
