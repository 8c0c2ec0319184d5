/*
 * Requests a guild's full state from api/guilds/get_guild with a JSON POST that carries the
 * session ID. On success, the session is copied and the base handler continues. The response's
 * Execute then passes every received field to GuildBase.UpdateMyGuildAllInfo in one call. On
 * failure, the error body is parsed: code E20101 sets the shared Apis.m_isNotFoundUser flag and
 * aborts the HttpManager, and the base error handler is skipped. The flag is reset at the start of
 * each error pass, so it reflects only the latest failure.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// ギルド情報取得
    [System.Serializable]
    public class GuildsGetGuildRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<GuildsGetGuildResponse>
    {
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// ID
            /// </summary>
            [UnityEngine.SerializeField]
            public string nativeSessionId;
        }

        /// <summary>
        /// Builds a JSON POST to URL with the given parameters and passes null for the base
        /// constructor's third argument.
        /// </summary>
        public GuildsGetGuildRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }

        private static string URL {
            get {
                // The path is combined through ServerURL.CreateApiURL each time the getter is
                // read, which happens when the constructor passes it to the base.
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/guilds/get_guild");
            }
        }

        internal override void OnReceiveResponce(object obj)
        {
            // The session is copied first, and then the base handler continues with the same reply
            // object.
            CopySession(obj);
            base.OnReceiveResponce(obj);
        }

        internal override void OnErrorResponce(object error)
        {
            // Cleared first so that a not-found result from an earlier request cannot suppress
            // this request's error dialog.
            Apis.m_isNotFoundUser = false;

            UnityEngine.WWW www = (UnityEngine.WWW)error;

            Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse> res = null;
            try
            {
                bool hashRes;
                // ParseBytesToString also reports through hashRes whether the body's hash check
                // passed, and the result is stored on the parsed object. Any exception while
                // parsing, including a null result whose isValidHash assignment throws, sends the
                // error to the base handler and ends.
                res = UnityEngine.JsonUtility.FromJson<Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(www, out hashRes));
                res.isValidHash = hashRes;
            }
            catch (System.Exception)
            {
                base.OnErrorResponce(error);
                return;
            }

            // The code is matched only when the body had both a message and a code; otherwise the
            // flag stays false and the base handler runs below.
            if (res != null && res.Message != null && res.ErrorCode != null)
            {
                Norberex.BaseSystem.Http.HttpManager manager = Norberex.BaseSystem.Http.HttpManager.Instance;
                switch (res.ErrorCode)
                {
                    case "E20101":

                        // For E20101 the shared flag is raised and all HTTP work is aborted, and
                        // the check below then skips the base handler.
                        Apis.m_isNotFoundUser = true;

                        Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
                        break;
                    default:
                        break;
                }
            }

            // 「ユーザが見つからない」エラーの場合はダイアログを開かない.
            if (!Apis.m_isNotFoundUser)
            {
                base.OnErrorResponce(error);
            }
        }
    }

    /// <summary>
    /// G0101：[ギルド情報取得] のレスポンスデータクラス
    /// </summary>
    [System.Serializable]
    public class GuildsGetGuildResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        /// <summary>
        /// ギルド情報
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildBase guild;
        /// <summary>
        /// ギルドメンバー
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildMember[] guild_members;
        /// <summary>
        /// ギルドチャット
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildBoard[] guild_chats;
        /// <summary>
        /// ギルドガチャリクエスト
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildDonateData[] guild_card_requests;
        /// <summary>
        /// 自分の投票
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.UserDonateData guild_myDonate;
        /// <summary>
        /// 模倣戦バトル情報
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildMimicBattleChatInfo[] mimic_battles;
        /// <summary>
        /// 最終チャットid
        /// </summary>
        [UnityEngine.SerializeField]
        public int last_chat_id;
        /// <summary>
        /// 次回取得データのtoken
        /// </summary>
        [UnityEngine.SerializeField]
        public string chat_token;

        /// <summary>
        /// ギルドのイベント情報
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildEventBase guild_event;
        /// <summary>
        /// ギルド対抗戦再生
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildBoardReplayData[] battle_replays;



        /// <summary>
        /// 実行部.
        /// </summary>
        public override void Execute()
        {
            // All guild data is applied in one static call; the arguments follow that method's
            // parameter order, so mimic battles come before the own donation and replays.
            Scramble.Game.Master.GuildBase.UpdateMyGuildAllInfo(this.guild, this.guild_members, this.guild_chats, this.guild_card_requests, this.mimic_battles, this.guild_myDonate, this.battle_replays, this.last_chat_id, this.chat_token, this.guild_event);
        }
    }
}
