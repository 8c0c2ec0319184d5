/*
 * Fetches forced notices from api/information/get_force_information with a JSON POST that sends no
 * parameters. Its response replaces the pool's InformationGetData entries with the returned
 * force_information array.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>O0101：[お知らせ情報] を取得する.</summary>
    [System.Serializable]
    public class InformationGetRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<InformationGetResponse>
    {
        /// <summary>
        /// Null is passed as the parameter object, so no request parameters are built.
        /// </summary>
        public InformationGetRequestJob()
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {
        }

        // リクエスト先の URLを作って返す
        private static string URL
        {
            get
            {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/information/get_force_information");
            }
        }
    }

    [System.Serializable]
    public class InformationGetResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        /// <summary>お知らせ情報</summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.InformationGetData[] force_information;

        /// <summary>レスポンスを受け取った際の処理(主にマスター反映).</summary>
        public override void Execute()
        {
            Scramble.Lib.Api.ServerDataPool pool = Scramble.Lib.Api.ServerDataPool.Instance;
            // 一旦クリアして再セット.
            pool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.InformationGetData);
            // Because Clear runs first, the pool ends up holding only this reply's notices,
            // including an empty or null array if that is what arrived.
            pool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.InformationGetData, force_information);
        }
    }
}
