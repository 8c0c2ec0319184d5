/*
 * Reports the end of a guild mimic battle with the battle id, history id, result, elapsed time and
 * achievement data. The job has no receive or error overrides, so the base class handles every
 * reply. That means no session cookie is copied and all failures use the base retry and dialog
 * mapping. On success the response clears the mimic battle pool entry. It then replaces pooled
 * reward, ranking, battle finish and user data.
 */
using System ;
using Scramble.Lib.Api ;
using Norberex.BaseSystem.Http ;
using Scramble.Game.Master ;
using UnityEngine ;

namespace Scramble.Game.Api {
	
	public class GuildFinishMimicBattleRequestJob : AbstractApiRequestJob<GuildFinishMimicBattleResponse> {
		[Serializable]
	    new public class ReqParam : AbstractHttpJsonRequestParam {
			/// <summary>
			/// These fields are private but still written to the JSON body because of
			/// SerializeField. They are set only through the constructor.
			/// </summary>
			[SerializeField] private int guild_mimic_battle_id;
            [SerializeField] private int user_battle_history_id;
            [SerializeField] private int result;
            [SerializeField] private int elapsed_time;
            [SerializeField] private Achievement achievement;

			public ReqParam
            (
				int _guild_mimic_battle_id,
				int _user_battle_history_id,
				int _result,
				int _elapsed_time,
				Achievement _achievement
			) {
				guild_mimic_battle_id = _guild_mimic_battle_id;
				user_battle_history_id = _user_battle_history_id;
				result = _result;
				elapsed_time = _elapsed_time;
				achievement = _achievement;
			}
		}
		
		private static string URL{
			get{ return ServerURL.CreateApiURL("api/guilds/finish_mimic_battle") ; }
		}
		
		public GuildFinishMimicBattleRequestJob(GuildFinishMimicBattleRequestJob.ReqParam _param)
			: base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }
	}
	
	[Serializable]
	public class GuildFinishMimicBattleResponse : AbstractApiResponse
	{
		[SerializeField] public UserData user;
		[SerializeField] public string battle_id;
		[SerializeField] public RewardBasicData reward;
		[SerializeField] public int treasure_box_id;
		[SerializeField] public bool is_campaign_box;
		[SerializeField] public ResultRankingData ranking;

		public override void Execute ()
		{
			var pool = ServerDataPool.Instance;
            // This removes the entry added by the enter job, so the finished battle no longer
            // appears as active.
            pool.Clear(ServerDataPool.eDataType.GuildMimicBattle);
			// Each data type is cleared and then re-added, so the pool holds only this battle's
			// reward and ranking.
			pool.Clear(ServerDataPool.eDataType.RewardBasicData);
			pool.AddData(ServerDataPool.eDataType.RewardBasicData, reward);

			pool.Clear(ServerDataPool.eDataType.ResultRankingData);
			pool.AddData(ServerDataPool.eDataType.ResultRankingData, ranking);
			pool.Clear (ServerDataPool.eDataType.BattleFinishData);
			// BattleFinishData combines this response's own fields with arena ranks read from
			// user.
			BattleFinishData battleFinishData = new BattleFinishData ();
			battleFinishData.battle_id = battle_id;
			battleFinishData.treasure_box_id = treasure_box_id;
			// A missing user throws here, after the earlier pool changes have already been
			// applied. The base OnReceiveResponce catch then handles the exception.
			battleFinishData.arena_rank = user.arena_rank;
			battleFinishData.max_arena_rank = user.max_arena_rank;
			battleFinishData.is_campaign_box = is_campaign_box;
			pool.AddData (ServerDataPool.eDataType.BattleFinishData, battleFinishData);
			// User data is replaced last, with the same user object the arena ranks were just read
			// from.
			pool.Clear(ServerDataPool.eDataType.UserData);
            pool.AddData(ServerDataPool.eDataType.UserData, user);
		}
	}
}
