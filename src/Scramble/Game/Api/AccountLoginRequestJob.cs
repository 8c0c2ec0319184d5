/*
 * Posts a native session id as JSON to the accounts login endpoint and handles the outcome. On
 * success it runs the base response handling and then records the login time from the
 * server-synced clock. On error it tries to parse the body as a common error response. An error
 * code for a missing user sets a shared flag on Apis and then either shows a quit dialog that
 * clears local data or aborts HttpManager, and in that case the base error handler is skipped.
 */
using System;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using UnityEngine;

namespace Scramble.Game.Api
{
    public class AccountLoginRequestJob : AbstractApiRequestJob<AccountLoginResponse>
    {
        /*
         * constructor
         */
        public AccountLoginRequestJob(ReqParam param) 
            : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {
        }

        /*
         * request param
         * */
        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            /// <summary>
            /// Serialized into the JSON body under this field name, so renaming it changes the
            /// request.
            /// </summary>
            [SerializeField] private string native_session_id;

            public ReqParam(string _native_session_id)
            {
                native_session_id = _native_session_id;
            }
        }

        //-------------------------------------------------------------------
        /*
         * url
         * */
        private static string URL
        {
            get
            {
                return ServerURL.CreateApiURL("api/accounts/login");
            }
        }

        //-------------------------------------------------------------------
        /*
         * 通信結果
         * */
        internal override void OnReceiveResponce(object obj)
        {
            CopySession(obj);

            base.OnReceiveResponce(obj);
            HttpManager hptr = HttpManager.Instance;
            // The synced time is integer-divided by 1000 and stored as a decimal string, so
            // 1700000000999 becomes "1700000000".
            Apis.USER_LOGIN_TIME = (ServerSyncTimeUtil.SyncUtcTime / 1000UL).ToString();
        }

        //-------------------------------------------------------------------
        /*
         * 通信エラー
         * */
        internal override void OnErrorResponce(object error)
        {
            // Reset on every error so that a not-found result from an earlier call cannot suppress
            // the base handler at the end of this one.
            Apis.m_isNotFoundUser = false;

            WWW errorWWW = (WWW)error;
            CommonResponse<ErrorHnaderResponse> ResponseError;


            try
            {
                bool isValidHash;
                ResponseError = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(WWWFactory.ParseBytesToString(errorWWW, out isValidHash));
                ResponseError.isValidHash = isValidHash;
            }
            catch (Exception)
            {
                // Any parse failure falls back to the base error handling and stops here.
                base.OnErrorResponce(error);
                return;
            }
            if (ResponseError != null && ResponseError.Message != null && ResponseError.ErrorCode != null)
            {

                //ユーザ不在エラー
                if (ResponseError.ErrorCode == "E20101")
                {
                    Apis.m_isNotFoundUser = true;

                    DeviceManager.LoadTakeOverData();
                    // The dialog appears only after a non-first login with no take-over recorded;
                    // otherwise the pending HTTP work is aborted instead.
                    if (!Apis.m_isFirstLogin &&
                        !DeviceManager.takeOverData.IsTakeOver)
                    {
                        Menu_NowLoading.Instance.Deactive_Connecting(true);

                        CommonLib.UI.UGUILibrary.DialogCommon dialog = ScrambleDialogUtil.ShowCommonDialog_Simple("通信エラー",
                            "データ引継ぎが完了しているか\nユーザーデータの取得に失敗しています。",
                            "終了",
                            () =>
                            {

                                // Pressing the button wipes the stored identifiers and local
                                // caches, checking first for singletons that may be absent, and
                                // only then quits the application.
                                DeviceManager.ClearUUID();
                                DeviceManager.ClearTakeOverData();
                                DeviceManager.ClearBirthDayData();

                                if (Norberex.BaseSystem.AB.AssetManager.Instance != null)
                                {
                                    Norberex.BaseSystem.AB.AssetManager.Instance.ClearCacheAll();
                                }

                                if (Scramble.Lib.File.ResourceFileList.instance != null)
                                {
                                    Scramble.Lib.File.ResourceFileList.instance.DeleteAllFiles();
                                }

                                StoreReviewData.DeleteStoreReviewData();
                                DeviceManager.ClearAchievementLoginData();
                                DeviceManager.ClearShopBadgeData();
                                DeviceManager.ClearReplayViewData();

                                Application.Quit();
                            }, 400f);
                        dialog.SetMessageAnchor(TextAnchor.MiddleCenter);
                    }
                    else
                    {
                        HttpManager.Instance.Abort();
                    }
                }
            }

            // Skipped for the not-found case, since that path has already handled the error
            // itself.
            if (!Apis.m_isNotFoundUser)
            {
                base.OnErrorResponce(error);
            }
        }

    }
}
