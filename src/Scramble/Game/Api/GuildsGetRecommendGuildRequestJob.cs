/*
 * Fetches recommended guilds from api/guilds/get_recommend_guild with an empty JSON POST. The
 * response stores the returned list in the ServerDataPool under GuildListRecommendData, replacing
 * what was there. Error handling follows the guild fetch job: the shared not-found flag is reset,
 * the body is parsed, and E20101 raises the flag and aborts HTTP work. One extra case returns at
 * once on error code "0", so neither the flag logic nor the base handler runs.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    [System.Serializable]
    public class GuildsGetRecommendGuildRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<GuildsGetRecommandGuildResponse>
    {
        /// <summary>
        /// Has no fields, so the body holds only what the base parameter class serializes.
        /// </summary>
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
        }
        public GuildsGetRecommendGuildRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }

        private static string URL {
            get {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/guilds/get_recommend_guild");
            }
        }

        internal override void OnReceiveResponce(object obj)
        {
            CopySession(obj);
            base.OnReceiveResponce(obj);
        }

        internal override void OnErrorResponce(object error)
        {
            Apis.m_isNotFoundUser = false;

            UnityEngine.WWW www = (UnityEngine.WWW)error;

            Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse> res = null;
            try
            {
                bool hashRes;
                res = UnityEngine.JsonUtility.FromJson<Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(www, out hashRes));
                res.isValidHash = hashRes;
            }
            catch (System.Exception)
            {
                base.OnErrorResponce(error);
                return;
            }

            if (res != null && res.Message != null && res.ErrorCode != null)
            {
                Norberex.BaseSystem.Http.HttpManager manager = Norberex.BaseSystem.Http.HttpManager.Instance;
                switch (res.ErrorCode)
                {
                    // Returning here ends the handler with the flag false and without base error
                    // handling, so an empty recommendation result shows no dialog.
                    case "0":
                        // おすすめがないときは叩かれるの抑制
                        return;
                    case "E20101":

                        Apis.m_isNotFoundUser = true;

                        Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
                        break;
                    default:
                        break;
                }
            }

            // 「ユーザが見つからない」エラーの場合はダイアログを開かない.
            if (!Apis.m_isNotFoundUser)
            {
                base.OnErrorResponce(error);
            }
        }
    }



    /// <summary>
    /// GuildsGetRecommandGuildRequestJob のレスポンスデータクラス
    /// </summary>
    [System.Serializable]
    public class GuildsGetRecommandGuildResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        /// <summary>
        /// おすすめギルド
        /// </summary>
        [UnityEngine.SerializeField]
        private Scramble.Game.Master.GuildSearchData[] guilds;

        /// <summary>
        /// 実行部.
        /// </summary>
        public override void Execute()
        {
            Scramble.Lib.Api.ServerDataPool pool = Scramble.Lib.Api.ServerDataPool.Instance;
            // マスターデータ
            pool.Clear(Scramble.Lib.Api.ServerDataPool.eDataType.GuildListRecommendData);
            // Because Clear runs first, the pool holds only this reply's guilds; the private
            // guilds array is still filled from JSON because it carries SerializeField.
            pool.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.GuildListRecommendData, guilds);
        }
    }
}
