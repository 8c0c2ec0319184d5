/*
 * Sends a JSON POST that searches guilds using the filters in ReqParam. By default the filters are
 * an empty name, member counts from 1 to GuildBase.MemberCount_Max, ranks from 1 to
 * GuildBase.RankPoint_Max, approval_type 1, and 0 for activity_type, guild_location_id and
 * is_joinable_guild. On success the session is copied before the base receive handler runs. On
 * error the body is parsed as a common error header. A code of "0" returns without any further
 * handling. E20101 sets Apis.m_isNotFoundUser and aborts the request. Every other code reaches the
 * base error handler.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルド一覧AとBを取得する。
    /// </summary>
    [System.Serializable]
    public class GuildsFindGuildRequestJob : AbstractApiRequestJob
        <GuildsFindGuildResponse>
    {
        /// <summary>
        /// ギルド一覧A/Bのリクエスト
        /// </summary>
        /// <param name="param">リクエストパラメータ</param>
        public GuildsFindGuildRequestJob(ReqParam param) :
            base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        { }

        /// <summary>
        /// リクエストURL
        /// </summary>
        private static string URL
        {
            get
            {
                // The URL is built when the property is read, which happens in the constructor
                // call to the base.
                return ServerURL.CreateApiURL("api/guilds/find_guild");
            }
        }

        /// <summary>
        /// レスポンス受信時の処理
        /// </summary>
        internal override void OnReceiveResponce(object obj)
        {
            // The session is copied before the shared receive logic runs.
            CopySession(obj);
            base.OnReceiveResponce(obj);
        }

        /// <summary>
        /// レスポンスエラー時の処理
        /// </summary>
        internal override void OnErrorResponce(object error)
        {
            // The shared flag is cleared first, so a value left by an earlier request cannot
            // suppress the base handling below.
            Apis.m_isNotFoundUser = false;
            // The cast is outside the try, so a non-WWW error object throws here.
            WWW www = (WWW)error;
            CommonResponse<ErrorHnaderResponse> errorHeader;

            try
            {
                bool validHash;
                errorHeader =
                    UnityEngine.JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(
                        WWWFactory.ParseBytesToString(www, out validHash));
                errorHeader.isValidHash = validHash;
            }
            catch (Exception ex)
            {
                // Parse failures, or a null header that throws on the isValidHash assignment, go
                // to the base handler with the flag still false.
                base.OnErrorResponce(error);
                return;
            }

            // The case below needs both a message and a code.
            if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
            {
                HttpManager manager = HttpManager.Instance;

                switch (errorHeader.ErrorCode)
                {
                    //正常時
                    case "0":
                        // For code "0" there is no dialog, no abort and no base handling; the
                        // handler just returns.
                        return;
                    case "E20101": //E20101:ユーザーが見つからない場合
                        // The flag is set and the request is aborted without a dialog. After the
                        // break, the check below skips the base handler.
                        Apis.m_isNotFoundUser = true;
                        HttpManager.Instance.Abort();
                        break;
                    default:
                        break;
                }
            }
            // Only the E20101 path leaves the flag true, so that is the one code that suppresses
            // the base handling.
            if (!Apis.m_isNotFoundUser)
            {
                base.OnErrorResponce(error);
            }
        }

        /// <summary>
        /// ギルド一覧A/Bのリクエストパラメータ
        /// </summary>
        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            //ギルド名
            [SerializeField]
            public string name = "";

            //メンバーの人数入力範囲(from)
            [SerializeField]
            public int member_count_from = 1;

            //メンバーの人数入力範囲(to)
            [SerializeField]
            public int member_count_to = Scramble.Game.Master.GuildBase.MemberCount_Max;

            //平均ランキングポイントの入力範囲(from)
            [SerializeField]
            public int rank_from = 1;

            //平均ランキングポイントの入力範囲(to)
            [SerializeField]
            public int rank_to = Scramble.Game.Master.GuildBase.RankPoint_Max;

            //活動時間
            [SerializeField]
            public int activity_type = 0;

            //ギルドの地域
            [SerializeField]
            public int guild_location_id = 0;

            //入会許可
            [SerializeField]
            public int approval_type = 1;

            //入会許可していないギルドを取得しない
            [SerializeField]
            public int is_joinable_guild = 0;

        }
    }
}
