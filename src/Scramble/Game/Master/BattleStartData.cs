using System;
using UnityEngine;
using Scramble.Lib.Api;

#if ENABLE_LOG
	using UniLinq;
#endif

namespace Scramble.Game.Master
{
	public class BattleStartData : AbstractData
	{
		[SerializeField] public int battle_history_id;
		[SerializeField] public int arena_point;
		[SerializeField] public int arena_rank;
		[SerializeField] public int max_arena_rank;
		[SerializeField] public int guild_mimic_battle_id;

		[SerializeField] public ArenaStatusData arena_info;
		[SerializeField] public int user_event_quest_history_id;

		#region iprimarykey_interface

		/// <summary>
		/// プライマリーキーのドメイン
		/// </summary>
		public override string PrimaryKey
		{
			get
			{
				return battle_history_id.ToString();
			}
		}

		#endregion

		#region static_method_API

		public static BattleStartData GetData()
		{
			var pool = ServerDataPool.Instance;

			//テーブル数は１つ固定と思われる
			var data = pool.GetList(ServerDataPool.eDataType.BattleStartData).GetAtIdx(0) as BattleStartData;

			return data;
		}

		#endregion

		#region routien_API

		/// <summary>
		/// マッチング判定、指定の項目と比較
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;

			switch (searchObject)
			{
				case "battle_history_id":
					result = (((int)obj == battle_history_id)) ? true : false;
					break;

			}

			return result;
		}
		#endregion

		#region serialized_for_3rd

		/// <summary>
		/// バトル開始処理で送信するプレイヤーデータ。
		/// </summary>
		[Serializable]
		public struct BattlePlayerData
		{

			/// <summary>
			/// ユーザーデッキ番号。
			/// </summary>
			[SerializeField] public int deck_no;
			[SerializeField] public int friend_id;

			public BattlePlayerData(int deckNo, int frinedId)
			{
			    deck_no = deckNo;
				friend_id = frinedId;

			}
		}


		/// <summary>
		/// バトル開始処理で送信するエネミーデータ。
		/// </summary>
		[Serializable]
		public struct BattleEnemyData
		{

			/// <summary>
			/// エネミーのユーザーID。
			/// </summary>
			[SerializeField] public int user_id;

			/// <summary>
			/// ユーザーデッキ番号。
			/// </summary>
			[SerializeField] public int deck_no;
			[SerializeField] public int friend_id;

			public BattleEnemyData(int userId, int deckNo, int frinedId)
			{
				user_id = userId;
				deck_no = deckNo;
				friend_id = frinedId;

			}
		}

		#endregion
	}
}
