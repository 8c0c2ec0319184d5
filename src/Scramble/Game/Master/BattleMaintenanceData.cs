/*
 * Holds a maintenance notice with an alert time and start and finish times. The display properties
 * return fixed text that ignores the title and description fields. GetDataAll returns every stored
 * notice from ServerDataPool.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    [System.Serializable]
    public class BattleMaintenanceData : AbstractData
    {
        /// <summary>タイトル</summary>
        [UnityEngine.SerializeField]
        public string title;
        /// <summary>説明</summary>
        [UnityEngine.SerializeField]
        public string description;
        /// <summary>警告開始時間</summary>
        [UnityEngine.SerializeField]
        public int alerted_at;
        /// <summary>開始日時</summary>
        [UnityEngine.SerializeField]
        public long started_at;
        /// <summary>終了日時</summary>
        [UnityEngine.SerializeField]
        public long finished_at;

        public string title_disp
        {
            get
            {
                // A constant string is returned on every read, whatever the title field holds.
                string result = "注意";

                return result;
            }
        }

        public string description_disp
        {
            get
            {
                // The {0} placeholder only gets a number when the text goes through string.Format;
                // otherwise it appears as written.
                string result = "メンテナンスが{0}分後に開始されます。\nメンテナンス開始前にゲームを終了してください。\n\nゲームプレイ中にメンテナンスが開始された場合、\nリザルトで報酬が受け取れません。\nまた、リザルト後のシナリオも閲覧できません。\n\nその他、意図しない問題や\nデータが正常に反映されない場合があります。\n\nゲームを開始しますか？";

                return result;
            }
        }

        public static BattleMaintenanceData[] GetDataAll()
        {

            // サーバーデータプール取得
            ServerDataPool pool = ServerDataPool.Instance;

            BattleMaintenanceData[] master = pool.GetList(ServerDataPool.eDataType.BattleMaintenanceData).GetDataAll<BattleMaintenanceData>();

            return master;
        }

        public override string PrimaryKey
        {
            // The key is the inherited Index as text, so notices have different keys only when
            // their Index values differ.
            get { return Index.ToString(); }
        }

        public override bool IsMatch(string searchObject, object obj)
        {
            // Returns true for every option, so any search matches a notice.
            return true;
        }
    }
}
