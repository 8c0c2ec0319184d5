/*
 * Asks the server to change the active lord at api/user_lords/change_active_lord, sending the
 * chosen user lord id in a JSON POST. The reply is handled as a LordChangeActiveResponse, which
 * updates the pooled lord data.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>L0102：ロードの外見変更</summary>
    public class LordChangeActiveRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<LordChangeActiveResponse>
    {
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
            /// ユーザーロードID
            [UnityEngine.SerializeField]
            private int user_lord_id;

            /// <summary>
            /// The private field is serialized through SerializeField, so the JSON key is
            /// user_lord_id.
            /// </summary>
            public ReqParam(int _user_lord_id)
            {
                user_lord_id = _user_lord_id;
            }
        }

        public LordChangeActiveRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }

        // リクエスト先の URLを作って返す
        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/user_lords/change_active_lord");
            }
        }
    }
}
