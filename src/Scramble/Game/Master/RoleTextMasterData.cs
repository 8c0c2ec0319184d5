/*
 * Holds one role text entry with its category, texts, and min/max ranges for effect time and
 * effect value. Entries are found by exact text.
 */
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
	/// <summary>役テキストマスターデータ</summary>
	[Serializable]
	public class RoleTextMasterData : AbstractData
	{
		[SerializeField] public int		id;						// 定型文ID
		[SerializeField] public int		category;				// ポストカテゴリ
		[SerializeField] public string	role_text;				// 定型文
		[SerializeField] public string	role_detail_text;		// サーバとのやり取り用の定型文
		[SerializeField] public string	role_description;		// ユーザーへのメッセージ
		[SerializeField] public int		effect_time_min;		// 効果時間の抽選最小値
		[SerializeField] public int		effect_time_max;		// 効果時間の抽選最大値
		[SerializeField] public float	effect_value_min;		// 効果量の抽選最小値
		[SerializeField] public float	effect_value_max;		// 効果量の抽選最大値

		public RoleTextMasterData() {}

		/// <summary>主キー(文字列版)</summary>
		public override string PrimaryKey
		{
			get { return this.id.ToString(); }
		}


		/// <summary>役のセリフが一致しているか</summary>
		public override bool IsMatch( string searchObject, object obj )
		{
			switch( searchObject )
			{
			// 役のセリフが一致しているか確認
			case "role_text":
				// obj.ToString() is compared with role_text by ordinal, case-sensitive equality; a
				// null obj throws NullReferenceException.
				return this.IsMatchRole( obj.ToString() );

			// 役のセリフが配列の中に一致するか確認
			case "role_text_in":
				// The as cast turns anything other than a string[] into null, which gives false,
				// as does an empty array. Otherwise, any one equal entry is enough.
				return this.IsMatchRoleIn( obj as string[] );
			}
			return false;
		}

		private bool IsMatchRole( string str )
		{
			return this.role_text == str;
		}

		private bool IsMatchRoleIn( string[] strs )
		{
			if( strs == null )
			{
				return false;
			}

			for( int i=0; i<strs.Length; i++ )
			{
				if( this.IsMatchRole(strs[i]) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary> 「発生機」かどうか </summary>
		public bool isGenerator
		{ get{
			// True only when category is 102; every other category gives false.
			return ( 102 == this.category );
		} }

	}	// EOC

}	//EON
