/*
 * Downloads master data from api/masters/get_master and handles the reply itself. The body is read
 * as text, deserialized into a CommonResponse wrapping MasterResponse, saved to a file named
 * MasterData, and then executed. It then checks for a date change and, when there is one, starts
 * the change-date dialog coroutine on the HttpManager. Finally it disposes the WWW and calls the
 * completion callback if one is set.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary> マスターデータの取得APIリクエスト.</summary>
    public class MasterRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<MasterResponse>
    {
        /// <summary> コンストラクタ.</summary>
        public MasterRequestJob() : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, null)
        {
        }

        // リクエスト先の URLを作って返す
        // /api/masters/get_master
        private static string URL {
            get {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/masters/get_master");
            }
        }

        internal override void OnReceiveResponce(object obj)
        {
            // This override calls neither CopySession nor the base handler, so the disposal and
            // completion steps below are done here.
            UnityEngine.WWW www = (UnityEngine.WWW)obj;

            // 文字列形式で受け取る
            string resultString = Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(www);

            Scramble.Lib.Api.CommonResponse<Scramble.Game.Api.MasterResponse> res = UnityEngine.JsonUtility.FromJson<Scramble.Lib.Api.CommonResponse<Scramble.Game.Api.MasterResponse>>(resultString);

            // マスターデータをファイルに保存
            Scramble.Lib.File.FileManager.Save(res.Data, "MasterData", true);

            res.Data.Execute();

            // 日付変更
            if (ScrambleTimeManager.ChangeDate())
            {
                // The coroutine is started on the HttpManager instance, which hosts it while the
                // dialog runs.
                Norberex.BaseSystem.Http.HttpManager.Instance.StartCoroutine(Menu_ErrorDialog.CreateInstance.Setup_ChangeDate());
            }

            www.Dispose();
            www = null;

            if (m_jobComplete != null)
            {
                // The callback runs last, after the WWW has been disposed, and only when one has
                // been set.
                m_jobComplete();
            }
        }
    }
}
