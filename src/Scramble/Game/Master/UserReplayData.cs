/*
 * Holds one replay record: battle identifiers and seed, both guilds' name, id and emblem fields, a
 * view count and both sides' battle histories, keyed by replay_id. Its IsMatch ignores both
 * arguments and returns true, so any search option matches every record.
 */
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[Serializable]
	public class UserReplayData : AbstractData
	{
		public int replay_id;
		public string path;
		public string master_version;
		public int battle_type;
		public int battle_id;
		public int rand_seed;
		public int user_guild_id;
		public string user_guild_name;
		public int user_guild_emblem_id;
		public int enemy_guild_id;
		public string enemy_guild_name;
		public int enemy_guild_emblem_id;
		public long battle_start_at;
		public int view_count;

		public BattleHistoryData user_battle_history;					//	ユーザの戦闘記録
		public BattleHistoryData enemy_battle_history;					//	対戦相手の戦闘記録

		public UserReplayData() : base(){}

		public override string PrimaryKey
		{
			get 
			{
				return ( replay_id ).ToString();
			}
		}

		public override bool IsMatch( string searchObject, object obj )
		{
			return true;
		}
	}
}
