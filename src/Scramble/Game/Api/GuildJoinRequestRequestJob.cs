/*
 * Sends a JSON POST asking to join the guild whose id is held in ReqParam. On success the session
 * is copied before the base receive handler runs. On error it first clears the static
 * GuildJoinRequesResponse.errorCode. It then parses the body as a common error header. For seven
 * listed codes it records the code in that static field, shows a dialog and aborts the
 * HttpManager. Every other outcome goes to the base error handler. The static field is left null
 * on those paths, so other code can tell which handled code ended the request.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルド入会リクエストするAPIのリクエスト
    /// </summary>
    [System.Serializable]
    public class GuildJoinRequestRequestJob : AbstractApiRequestJob
        <GuildJoinRequesResponse>
    {
        /// <summary>
        /// ギルド入会リクエストするAPIのリクエスト
        /// </summary>
        /// <param name="param">リクエストパラメータ</param>
        public GuildJoinRequestRequestJob(ReqParam param) :
            base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        { }

        /// <summary>
        /// リクエストURL
        /// </summary>
        private static string URL
        {
            get
            {
                return ServerURL.CreateApiURL("api/guilds/join_request");
            }
        }

        /// <summary>
        /// レスポンス受信時の処理
        /// </summary>
        internal override void OnReceiveResponce(object obj)
        {
            // The session is copied first, then the base handler gets the same response object.
            CopySession(obj);
            base.OnReceiveResponce(obj);
        }

        /// <summary>
        /// レスポンスエラー時の処理
        /// </summary>
        internal override void OnErrorResponce(object error)
        {
            // The reset comes before parsing so that a value from an earlier failed join request
            // cannot leak into this one. It stays null unless a listed code is matched.
            GuildJoinRequesResponse.errorCode = null;
            // The cast sits outside the try, so a non-WWW error object throws instead of falling
            // back.
            WWW www = (WWW)error;
            CommonResponse<ErrorHnaderResponse> errorHeader;

            try
            {
                bool validHash;
                // validHash comes out of ParseBytesToString and is copied onto the header.
                errorHeader =
                    UnityEngine.JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(
                        WWWFactory.ParseBytesToString(www, out validHash));
                errorHeader.isValidHash = validHash;

            }
            catch (Exception ex)
            {
                // Unparseable bodies, or a null header that makes the isValidHash assignment
                // throw, get the generic error handling. errorCode is still null at this point.
                base.OnErrorResponce(error);
                return;
            }

            // The message and code must both be present, because the dialog shows them.
            if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
            {
                HttpManager manager = HttpManager.Instance;

                switch (errorHeader.ErrorCode)
                {
                    case "E21238":
                    case "E21234":
                    case "E21203":
                    case "E21204":
                    case "E21206":
                    case "E21201":
                    case "E21230":
                        // The code is stored before the dialog and the abort, so it can be read
                        // once the request has ended. For example, E21204 leaves errorCode ==
                        // "E21204".
                        GuildJoinRequesResponse.errorCode = errorHeader.ErrorCode;
                        ScrambleDialogUtil.Setup_NormalError(errorHeader.ErrorCode, errorHeader.Message, null, null);
                        HttpManager.Instance.Abort();

                        // Returning skips the base handler so the error is not handled twice.
                        return;

                    default:
						break;
                }
            }
			else
			{
			}
            // Reached for unlisted codes or incomplete headers. errorCode stays null here.
            base.OnErrorResponce(error);
        }

        /// <summary>
        /// ギルド入会リクエストするリクエストパラメータ
        /// </summary>
        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            //ギルドID
            [SerializeField]
            public int guild_id;

            /// <summary>
            /// ギルド入会リクエストするリクエストパラメータ
            /// </summary>
            public ReqParam(int pGuildID)
            {
                guild_id = pGuildID;
            }
        }
    }
}
