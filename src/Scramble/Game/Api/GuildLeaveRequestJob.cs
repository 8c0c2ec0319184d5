/*
 * Sends a JSON POST to leave the current guild; ReqParam adds no fields of its own. On success the
 * session is copied before the base receive handler runs. On error the body is parsed as a common
 * error header. E21238 and E21235 show a dialog, abort the request and return. E20101 sets the
 * shared Apis.m_isNotFoundUser flag and aborts without showing a dialog. The base error handler
 * then runs only when that flag is false.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>
    /// ギルドをやめるAPIのリクエスト
    /// </summary>
    [System.Serializable]
    public class GuildLeaveRequestJob : AbstractApiRequestJob
        <GuildLeaveResponse>
    {
        /// <summary>
        /// ギルドをやめるAPIのリクエスト
        /// </summary>
        /// <param name="param">リクエストパラメータ</param>
        public GuildLeaveRequestJob(ReqParam param) :
            base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        { }

        /// <summary>
        /// リクエストURL
        /// </summary>
        private static string URL
        {
            get
            {
                return ServerURL.CreateApiURL("api/guilds/leave");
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
            // The cast is outside the try, so a non-WWW error throws here.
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
                // Parse failures, including a null header that makes the isValidHash assignment
                // throw, go to the base handler with the flag still false.
                base.OnErrorResponce(error);
                return;
            }

            // Both a message and a code are needed before any code-specific handling.
            if (errorHeader != null && errorHeader.Message != null && errorHeader.ErrorCode != null)
            {
                HttpManager manager = HttpManager.Instance;

                switch (errorHeader.ErrorCode)
                {
                    //ダイアログ&中断
                    case "E21238":
                    case "E21235":
                        // For these two codes the dialog takes the place of the generic handling,
                        // and the return skips the base handler.
                        ScrambleDialogUtil.Setup_NormalError(errorHeader.ErrorCode, errorHeader.Message, null, null);
                        HttpManager.Instance.Abort();
                        return;
                        //中断するが実質的に影響のない処理
                    case "E20101": //USERが見つからない場合
                        // The flag is set and the request is aborted with no dialog. The break
                        // then leads to the check below, which skips the base handler because the
                        // flag is now true.
                        Apis.m_isNotFoundUser = true;
                        HttpManager.Instance.Abort();
                        break;
                    default:
                        break;
                }

            }
            // False here for every path except E20101, so only that code suppresses the base error
            // handling.
            if (!Apis.m_isNotFoundUser)
            {
                base.OnErrorResponce(error);
            }
        }

        /// <summary>
        /// ギルドをやめるリクエストパラメータ
        /// </summary>
        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// ギルドをやめるリクエストパラメータ
            /// </summary>
            public ReqParam()
            { }
        }
    }
}
