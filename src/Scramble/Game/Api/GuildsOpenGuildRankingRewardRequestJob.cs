/*
 * Opens the guild ranking reward through api/guilds/open_guild_ranking_reward with a parameterless
 * JSON POST. On success, the response adds the returned user to the pool, clones the event
 * condition keyed by the current guild event's id, and adds all_rewards under
 * GuildsOpenRewardRankingAchievement. On failure, the same error codes are handled as in the
 * achievement box job. Here the switch runs without first checking that a message and a code are
 * present.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>G1103：[ギルドランキング報酬開封] ギルドランキング報酬を開ける.</summary>
    [System.Serializable]
    public class GuildsOpenGuildRankingRewardRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<GuildsOpenGuildRankingRewardResponse>
    {
        /// <summary>
        /// Empty, so no fields beyond the base parameter class are sent.
        /// </summary>
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
        }
        /// <summary>コンストラクタ.</summary>
        public GuildsOpenGuildRankingRewardRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }
        private static string URL {
            get {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/guilds/open_guild_ranking_reward");
            }
        }
        internal override void OnReceiveResponce(object obj)
        {
            CopySession(obj);
            base.OnReceiveResponce(obj);
        }

        internal override void OnErrorResponce(object error)
        {
            // レスポンスをパース.
            UnityEngine.WWW www = (UnityEngine.WWW)error;

            Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse> res = null;
            try
            {
                bool hashRes;
                // A parse failure, or a null result whose isValidHash assignment throws, sends the
                // error to the base handler and ends.
                res = UnityEngine.JsonUtility.FromJson<Scramble.Lib.Api.CommonResponse<Scramble.Lib.Api.ErrorHnaderResponse>>(Norberex.BaseSystem.Http.WWWFactory.ParseBytesToString(www, out hashRes));
                res.isValidHash = hashRes;
            }
            catch (System.Exception)
            {
                base.OnErrorResponce(error);
                return;
            }

            Norberex.BaseSystem.Http.HttpManager manager = Norberex.BaseSystem.Http.HttpManager.Instance;
            // A null ErrorCode matches no case in a C# string switch and falls to default, which
            // leads to the base handler below.
            switch (res.ErrorCode)
            {
                // もう開けられてるレスポンスはワンクッションなし, ダイアログ表示のみ
                case "E21202":
                    break;
                // エラーが分かりやすいレスポンスはエラーハンドリング
                case "E21221": // 指定したイベントが未開催です
                case "E21225": // 指定したギルドイベントIDのKING報酬です
                case "E21223": // 既に開封済みのKING報酬です
                case "E21222": // 指定したギルドイベントIDの開封者が入っていません
                case "E21224": // 報酬開封報酬がありません
                    // These codes show a dialog with the server's code and message, and Abort
                    // stops HTTP work; returning skips the base handler so only one error is
                    // shown.
                    ScrambleDialogUtil.Setup_NormalError(res.ErrorCode, res.Message, null, null);
                    Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
                    return;
                default:
                    break;
            }

            base.OnErrorResponce(error);
        }
    }

    /// <summary>
    /// G1103：[ギルドランキング報酬開封] のレスポンスデータクラス
    /// </summary>
    [System.Serializable]
    public class GuildsOpenGuildRankingRewardResponse : Scramble.Lib.Api.AbstractApiResponse
    {
        /// <summary>
        /// ユーザ情報
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.UserData user;

        /// <summary>
        /// ギルドイベント状況報告
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildEventCondition guild_event_condition;

        /// <summary>
        /// 開けた宝箱情報
        /// </summary>
        [UnityEngine.SerializeField]
        public Scramble.Game.Master.GuildOpenRewards_Ranking[] all_rewards;


        /// <summary>
        /// レスポンスを受け取った際の処理(主にマスター反映).
        /// </summary>
        public override void Execute()
        {
            if (user != null)
            {
                Scramble.Lib.Api.ServerDataPool.Instance.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserData, user);
            }

            Scramble.Game.Master.GuildEventInfo ev = Scramble.Game.Master.GuildBase.GetGuildEventInfo();
            // The condition is cloned with the event's id, whereas the achievement reward response
            // passes event_reward_id; event info and event must already be set.
            ev.guild_event_condition.CloneData(guild_event_condition, ev.guild_event.id);

            if (all_rewards != null)
            {
                // Rewards are added only when present, without clearing earlier entries of this
                // type.
                Scramble.Lib.Api.ServerDataPool.Instance.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.GuildsOpenRewardRankingAchievement, all_rewards);
            }
        }
    }
}
