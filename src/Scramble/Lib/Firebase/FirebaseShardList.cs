using System.Collections.Generic;

namespace Scramble.Lib.Firebase
{
	/// <summary>
	/// Firebase Realtime Databaseのシャード（データベースURL）一覧
	/// </summary>
	public static class FirebaseShardList
	{
		/// <summary> 空文字はアプリのFirebase設定の既定データベース </summary>
		private static readonly List<string> m_list = new List<string>() { string.Empty };

		/// <summary>
		/// シャード一覧
		/// </summary>
		public static List<string> GetList()
		{
			return m_list;
		}

		/// <summary>
		/// ギルドのシャード番号（同じギルドのメンバーは必ず同じシャードになる）
		/// </summary>
		public static int GetShardNumber(string guildHash)
		{
			int sum = 0;
			foreach (char c in guildHash)
			{
				sum += c;
			}
			return sum % m_list.Count;
		}
	}
}
