/*
 * Sends a JSON POST to the guild join-request reject endpoint, with the guild chat id from
 * ReqParam as the body. On success the session is copied from the response before the base receive
 * handler runs. On error the body is parsed as a common error header. Six listed codes show the
 * server's message in a dialog and abort the HttpManager instead of using the base error handling.
 * A parse failure, a missing message or code, or any other code goes to the base error handler.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルド入会リクエストを拒否するAPIのリクエスト
    /// </summary>
    [System.Serializable]
    public class GuildJoinRequestRejectRequestJob : AbstractApiRequestJob
        <GuildJoinRequestRejectResponse>
    {
        /// <summary>
        /// ギルド入会リクエストを拒否するAPIのリクエスト
        /// </summary>
        /// <param name="param">リクエストパラメータ</param>
        public GuildJoinRequestRejectRequestJob(ReqParam param) :
            base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        { }

        /// <summary>
        /// リクエストURL
        /// </summary>
        private static string URL
        {
            get
            {
                // The URL is built through ServerURL.CreateApiURL each time the property is read,
                // which happens in the constructor call to the base.
                return ServerURL.CreateApiURL("api/guilds/join_request_reject");
            }
        }

        /// <summary>
        /// レスポンス受信時の処理
        /// </summary>
        internal override void OnReceiveResponce(object obj)
        {
            // CopySession runs before the base handler, so the session is updated before the
            // shared receive logic sees the response.
            CopySession(obj);
            base.OnReceiveResponce(obj);
        }

        /// <summary>
        /// レスポンスエラー時の処理
        /// </summary>
        internal override void OnErrorResponce(object error)
        {
            // The error object must be a WWW; the cast is outside the try, so any other type
            // throws here instead of reaching the fallback below.
            WWW www = (WWW)error;
            CommonResponse<ErrorHnaderResponse> errorHeader;

            try
            {
                bool validHash;
                // ParseBytesToString reports through validHash whether the body's hash checked
                // out, and that flag is stored on the parsed header.
                errorHeader =
                    UnityEngine.JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(
                        WWWFactory.ParseBytesToString(www, out validHash));
                errorHeader.isValidHash = validHash;
            }
            catch (Exception ex)
            {
                // A parse failure drops back to the base error handling, and so does a null
                // header, which makes the isValidHash assignment throw.
                base.OnErrorResponce(error);
                return;
            }

            // The message and code must both be present, because the dialog below shows them.
            if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
            {
                HttpManager manager = HttpManager.Instance;

                switch (errorHeader.ErrorCode)
                {
                    //ダイアログ&中断
                    case "E21202":
                    case "E21207":
                    case "E21203":
                    case "E21210":
                    case "E21201":
                    case "E21211":
                        // For these codes the dialog replaces the generic handling, and the
                        // request is aborted. The return keeps the base handler from also reacting
                        // to the same error.
                        ScrambleDialogUtil.Setup_NormalError(errorHeader.ErrorCode, errorHeader.Message, null, null);
                        HttpManager.Instance.Abort();
                        return;
                    default:
                        break;
                }
            }
            // Reached for unlisted codes and for headers missing a message or code.
            base.OnErrorResponce(error);
        }

        /// <summary>
        /// 入会リクエストを拒否するリクエストパラメータ
        /// </summary>
        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            //入会リクエストを拒否するギルドチャットID
            [SerializeField]
            public int guild_chat_id;

            /// <summary>
            /// ギルド入会リクエストを拒否するリクエストパラメータ
            /// </summary>
            public ReqParam(int pGuildChatId)
            {
                guild_chat_id = pGuildChatId;
            }
        }
    }
}
