/*
 * Enters the guild mimic battle room for a guild chat id. On success it saves the session cookie,
 * then stores the returned battle data, mimic battle id and room id together as one
 * GuildMimicBattleData pool entry. The cancel and finish jobs in this document both clear that
 * entry. On error, three codes show a normal error dialog and abort the HTTP manager; everything
 * else goes to the base handler.
 */
using System ;
using UnityEngine ;
using Scramble.Lib.Api ;
using Scramble.Game.Master ;
using Norberex.BaseSystem.Http ;


namespace Scramble.Game.Api
{
    public class GuildEnterMimicBattleRequestJob : AbstractApiRequestJob<GuildEnterMimicBattleResponse>
    {
        [Serializable]
        new public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField] public int guild_chat_id ;

            public ReqParam(int pGuildChatId) {
                this.guild_chat_id = pGuildChatId ;
            }
        }

        private static string URL
        {
            get{ return ServerURL.CreateApiURL("api/guilds/enter_mimic_battle_room") ; }
        }

        public GuildEnterMimicBattleRequestJob(ReqParam param) : base(GuildEnterMimicBattleRequestJob.URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {
        }

        internal override void OnReceiveResponce (System.Object obj)
        {
            // The cookie is copied first so the session is kept even if the later parsing or
            // Execute throws.
            this.CopySession(obj);
            base.OnReceiveResponce (obj) ;
        }

        internal override void OnErrorResponce (System.Object error)
        {
            var hc = (WWW)error;

			CommonResponse<ErrorHnaderResponse> response ;

			// 不明なエラー
			try {
				bool isValid ;
				string str = WWWFactory.ParseBytesToString(hc, out isValid);
				response = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(str) ;
				response.isValidHash = isValid ;
			} catch (Exception) {
                // An undecodable error body is left to the base handler's retry-or-dialog logic.
                base.OnErrorResponce(error) ;
                return ;
			}
			
			if (response != null && response.Message != null && response.ErrorCode != null)
            {
                HttpManager httpMgr = HttpManager.Instance;
				switch (response.ErrorCode){
                    case "E21227":  // 擬態の襲撃イベントに入室できない（既に入室している）
                    case "E21229":  // 擬態のバトル中に入室できない
                    case "E21228":  // ギルドの活躍の受賞回数が最大値に達しているため、ギルドバトルができない
                        // The three listed codes end here with a dialog and an abort. Returning
                        // keeps base handling and auto-retry from running.
                        ScrambleDialogUtil.Setup_NormalError(response.ErrorCode, response.Message);
                        HttpManager.Instance.Abort();
                        return;
				}
			}

            base.OnErrorResponce(error);
        }
    }

    [Serializable]
    public class GuildEnterMimicBattleResponse : AbstractApiResponse
    {
        [SerializeField] public BattleGetData battle;
        [SerializeField] public int guild_mimic_battle_id ;
        [SerializeField] public string room_id ;

        /// <summary>
        /// Overrides Execute without calling base, so the reflection pass over AbstractData fields
        /// is skipped.
        /// </summary>
        public override void Execute()
        {
            var pool = ServerDataPool.Instance;
            // The entry is added without a prior Clear. The cancel and finish responses are what
            // remove it.
            pool.AddData(ServerDataPool.eDataType.GuildMimicBattle, new GuildMimicBattleData(battle, guild_mimic_battle_id, room_id));
        }
    }
}
