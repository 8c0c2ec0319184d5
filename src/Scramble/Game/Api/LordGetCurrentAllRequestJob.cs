/*
 * Requests the full lord list from api/user_lords/current_all with a parameterless JSON POST; the
 * reply is handled as a LordGetCurrentAllResponse.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>L0101：ロードの一覧取得</summary>
    public class LordGetCurrentAllRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<LordGetCurrentAllResponse>
    {
        public LordGetCurrentAllRequestJob()
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {
        }

        // リクエスト先の URLを作って返す
        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/user_lords/current_all");
            }
        }
    }
}
