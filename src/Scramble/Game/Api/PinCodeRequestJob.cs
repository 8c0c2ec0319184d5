/*
 * Sends a PIN code for account authentication with a JSON POST. A success reply carries no fields
 * of its own. On an error reply, the body is parsed and a user-facing message is chosen and stored
 * in Apis.m_pinCodeErrorMessage before the HTTP manager is aborted. If the body cannot be read, an
 * E30001 login error dialog is shown instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.Http;
using Scramble.Lib.Api;
using Scramble.Game.Master;

namespace Scramble.Game.Api
{
    [System.Serializable]
    public class PinCodeRequestJob : AbstractApiRequestJob<PinCodeResponse>
    {

        public PinCodeRequestJob(ReqParam param)
        : base(URL, AbstractHttpJob.eRequestType.JSON_POST, null, param)
        {

        }

        static string URL { get { return ServerURL.CreateApiURL("api/accounts/authenticate_pin_code"); } }

        [System.Serializable]
        public class ReqParam : AbstractHttpJsonRequestParam
        {
            [SerializeField] string pin_code;

            public ReqParam(string _pin_code)
            {
                this.pin_code = _pin_code;
            }
        }

        /// <summary>
        /// Replaces the default error handling entirely, since base.OnErrorResponce is never
        /// called. The error object must be a WWW; the cast sits outside the try, so any other type
        /// throws to the caller.
        /// </summary>
        internal override void OnErrorResponce(object error)
        {
			HttpManager httpControl = HttpManager.Instance;
            WWW www = (WWW)error;
			bool isValidHash;
            CommonResponse<ErrorHnaderResponse> res;

            try
            {
                // Also reports whether the body's hash checked out, and this is stored on the
                // parsed response.
                string text = Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(www, out isValidHash);
                res = JsonUtility.FromJson<CommonResponse<ErrorHnaderResponse>>(text);

                res.isValidHash = isValidHash;
            }
            catch (System.Exception)
            {
                // Any failure in decoding or JSON parsing shows the login error dialog and returns
                // early, so no message is set and Abort is not called on this path.
                httpControl.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_Login("E30001", string.Empty));
                return;
            }

            // A reply without a message or error code is treated as a connection failure; any
            // well-formed error is reported as an invalid PIN.
            if (res == null || res.Message == null || res.ErrorCode == null)
            {
                Apis.m_pinCodeErrorMessage = "サーバとの通信に失敗しました。\n通信環境の良いところで通信を行ってください。";
            }
            else
            {
                Apis.m_pinCodeErrorMessage = "PINコードが不正です。";
            }
            // Aborts through the HttpManager singleton after the message is stored.
            HttpManager.Instance.Abort();
        }

    }

    [System.Serializable]
    public class PinCodeResponse : AbstractApiResponse
    {
        /// <summary>
        /// Declares no fields, so the base response handling is all that runs on success.
        /// </summary>
        public PinCodeResponse()
        {
        }
    }
}
