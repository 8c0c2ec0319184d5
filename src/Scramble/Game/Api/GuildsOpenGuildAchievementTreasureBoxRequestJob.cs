/*
 * Opens the guild achievement reward box through api/guilds/open_guild_achievement_treasure_box
 * with a parameterless JSON POST. On success, the response adds the returned user to the pool,
 * copies the event condition into the current guild event info keyed by its event_reward_id, and
 * adds the opened treasures under GuildsOpenRewardGuildAchievement. On failure, the error body is
 * parsed. E21202 and unlisted codes go to the base error handler. The five listed event codes
 * instead show a normal error dialog with the server's message and abort HTTP work.
 */
using UnityEngine;

namespace Scramble.Game.Api
{
    /// <summary>G1101：[ギルド実績報酬開封] ギルド実績報酬を開ける.</summary>
    [System.Serializable]
    public class GuildsOpenGuildAchievementTreasureBoxRequestJob : Scramble.Lib.Api.AbstractApiRequestJob<GuildsOpenGuildAchievementTreasureBoxResponse>
    {
        /// <summary>
        /// Empty, so no fields beyond the base parameter class are sent.
        /// </summary>
        [System.Serializable]
        public class ReqParam : Norberex.BaseSystem.Http.AbstractHttpJsonRequestParam
        {
        }
        /// <summary>コンストラクタ.</summary>
        public GuildsOpenGuildAchievementTreasureBoxRequestJob(ReqParam _param)
            : base(URL, Norberex.BaseSystem.Http.AbstractHttpJob.eRequestType.JSON_POST, null, _param)
        {
        }
        private static string URL {
            get {
                return Scramble.Lib.Api.ServerURL.CreateApiURL("api/guilds/open_guild_achievement_treasure_box");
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

            // Only a body with both a message and a code is matched against the cases; anything
            // else reaches the base handler at the end.
            if (res != null && res.Message != null && res.ErrorCode != null)
            {
                Norberex.BaseSystem.Http.HttpManager manager = Norberex.BaseSystem.Http.HttpManager.Instance;
                switch (res.ErrorCode)
                {
                    // もう開けられてるレスポンスはワンクッションなし, ダイアログ表示のみ
                    case "E21202":
                        // Breaking leaves E21202 to the base handler at the end.
                        break;
                    // エラーが分かりやすいレスポンスはエラーハンドリング
                    case "E21221": // 指定したイベントが未開催です
                    case "E21225": // 指定したギルドイベントIDのKING報酬です
                    case "E21223": // 既に開封済みのKING報酬です
                    case "E21222": // 指定したギルドイベントIDの開封者が入っていません
                    case "E21224": // 報酬開封報酬がありません
                        // These codes get their own dialog built from the server's code and
                        // message, and Abort stops HTTP work; the return keeps the base handler
                        // from showing a second error.
                        ScrambleDialogUtil.Setup_NormalError(res.ErrorCode, res.Message, null, null);
                        Norberex.BaseSystem.Http.HttpManager.Instance.Abort();
                        return;
                    default:
                        break;
                }
            }

            base.OnErrorResponce(error);
        }
    }

    /// <summary>
    /// G1101：[ギルド実績報酬開封] のレスポンスデータクラス
    /// </summary>
    [System.Serializable]
    public class GuildsOpenGuildAchievementTreasureBoxResponse : Scramble.Lib.Api.AbstractApiResponse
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
        public Scramble.Game.Master.TreasureBoxData[] treasures;

        /// <summary>
        /// レスポンスを受け取った際の処理(主にマスター反映).
        /// </summary>
        public override void Execute()
        {
            // User data is added only when present, and no Clear precedes it, so the pool's add
            // logic decides how it combines with earlier entries.
            if (user != null)
            {
                Scramble.Lib.Api.ServerDataPool.Instance.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.UserData, user);
            }
            
            Scramble.Game.Master.GuildEventInfo ev = Scramble.Game.Master.GuildBase.GetGuildEventInfo();
            // The event info, its condition and its event are dereferenced without checks, so they
            // must already exist; the new condition is cloned together with the event's
            // event_reward_id.
            ev.guild_event_condition.CloneData(guild_event_condition, ev.guild_event.event_reward_id);

            if (treasures != null)
            {
                // Treasures are added only when present, without clearing earlier
                // GuildsOpenRewardGuildAchievement entries first.
                Scramble.Lib.Api.ServerDataPool.Instance.AddData(Scramble.Lib.Api.ServerDataPool.eDataType.GuildsOpenRewardGuildAchievement, treasures);
            }
        }
    }
}
