/*
 * Requests a lord level-up at api/user_lords/level_up_lord with a JSON POST naming the user lord
 * id; the reply is handled as a LordPowerUpResponse.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>L0103：ロードの強化成功</summary>
    [System.Serializable]
    public class LordPowerUpRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<LordPowerUpResponse>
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

        public LordPowerUpRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }
        // リクエスト先の URLを作って返す
        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/user_lords/level_up_lord");
            }
        }
    }
}
