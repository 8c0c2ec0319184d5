/*
 * Cancels the player's guild mimic battle on the server, sending one battle id as the JSON POST
 * body. On success it saves any session cookie from the reply, lets the shared base parsing run,
 * and clears the pooled guild mimic battle entry. On error it parses the error body itself. Two
 * codes get a normal error dialog and abort the HTTP manager. Every other code, and any body that
 * fails to parse, falls through to the base handler with its auto-retry and dialog mapping.
 */
using System ;
using UnityEngine ;
using Scramble.Lib.Api ;
using Scramble.Game.Master ;
using Norberex.BaseSystem.Http ;


namespace Scramble.Game.Api
{
    public class GuildCancelMimicBattleRequestJob : AbstractApiRequestJob<GuildCancelMimicBattleResponse>
    {
        [Serializable]
        new public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// JsonUtility writes this public field name as the JSON key of the request body.
            /// </summary>
            [SerializeField] public int guild_mimic_battle_id ;

            public ReqParam(int pMimicBattleID) {
                this.guild_mimic_battle_id = pMimicBattleID ;
            }
        }

        private static string URL
        {
            get{ return ServerURL.CreateApiURL("api/guilds/cancel_mimic_battle") ; }
        }

        public GuildCancelMimicBattleRequestJob(ReqParam param) : base(GuildCancelMimicBattleRequestJob.URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {
        }

        internal override void OnReceiveResponce (System.Object obj)
        {
            // The cookie is saved before base parsing, so the session updates even if decoding or
            // Execute fails inside the base method.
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
                // The error body could not be decoded, so the base handler decides between an
                // auto-retry and its generic communication dialog.
                base.OnErrorResponce(error) ;
                return ;
			}
			
			if (response != null && response.Message != null && response.ErrorCode != null)
            {
                HttpManager httpMgr = HttpManager.Instance;
				switch (response.ErrorCode){
                    case "E21227":  // 擬態の襲撃イベントに入室できない（既に入室している）
                    case "E21228":  // ギルドの活躍の受賞回数が最大値に達しているため、ギルドバトルができない
                        ScrambleDialogUtil.Setup_NormalError(response.ErrorCode, response.Message);
                        // Returning here skips the base handler, so this path shows no second
                        // dialog and schedules no auto-retry.
                        HttpManager.Instance.Abort();
                        return;
				}
			}

            base.OnErrorResponce(error);
        }
    }

    [Serializable]
    public class GuildCancelMimicBattleResponse : AbstractApiResponse
    {
        /// <summary>
        /// Overrides Execute without calling base, so the base reflection pass that pools
        /// AbstractData fields does not run for this response.
        /// </summary>
        public override void Execute()
        {
            var pool = ServerDataPool.Instance;
            pool.Clear(ServerDataPool.eDataType.GuildMimicBattle);
        }
    }
}
