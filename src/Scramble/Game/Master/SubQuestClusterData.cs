/*
 * Describes a sub-quest cluster with its names, display order, images, open and close times, open
 * flag and completion rewards split into normal, hard and extra lists. Single clusters are fetched
 * from the server data pool by id. SubQuestDataAll groups arrays of clusters, quests, details,
 * rewards, missions and user progress in one serializable holder.
 */
using System;

using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    ///  サブクエストクラスターデータ
    /// </summary>
	[Serializable]
    public class SubQuestClusterData : AbstractData
    {
        [Serializable]
        public class CompleteReward
        {
            public int[] normal;
            public int[] hard;
            public int[] extra;
        }

        public int                      id;                 // ID
        public int                      event_id;           // イベントID:V3では0固定
        public string                   name;               // クラスター名
        public string                   sub_name;           // クラスターサブネーム
        public int                      display_index;      // 表示順
        public string                   banner_image_url;   // バナー画像
        public string                   header_image_url;   // ヘッダー画像
        public int                      fixed_lord_id;      // 固定ロードID
        public int                      wday;               // 曜日開始か
        public int                      user_group;         // ユーザーグループ
        public string                   opened_time;        // 開始時間
        public string                   closed_time;        // 終了時間
        public int                      opened_at;          // 開始時間
        public int                      closed_at;          // 終了時間
        public string                   webview_url;        // イベントページURL
        public bool                     is_open;            // 開始されているか
        public CompleteReward           comp_reward;        // クラスター報酬

        /// <summary>
        /// The id rendered as text is the key that GetWithId searches for.
        /// </summary>
        public override string PrimaryKey { get { return id.ToString(); } }

        /// <summary>
        /// Only the id search is supported, comparing obj as a string; any other key returns false.
        /// </summary>
        public override bool IsMatch(string searchObject, object obj)
        {
            switch (searchObject)
            {
                case "id":
                    return ((string)obj == this.PrimaryKey);
            }

            return false;
        }

        public static SubQuestClusterData GetWithId(int id)
        {
            var instance = ServerDataPool.Instance;
            // Looked up by id text; the as cast yields null when the found entry is another type.
            SubQuestClusterData result = instance.GetList(ServerDataPool.eDataType.SubQuestClusterData).Search(id.ToString()) as SubQuestClusterData;
            return result;
        }
    }

    /// <summary>
    /// Plain holder of arrays with no key, match logic or lookup of its own, unlike the
    /// AbstractData types.
    /// </summary>
    [Serializable]
    public class SubQuestDataAll
    {
        public SubQuestClusterData[]        	    event_quest_clusters;   // サブクエストクラスター
        public SubQuestMasterData[]                 event_quests;           // サブクエストコストテーブル
        public SubQuestDetailMasterData[]           event_quest_details;    // サブクエストミッションテーブル
        public SubQuestRewardMasterData[]           quest_rewards;          // サブクエスト報酬データ
        public SubQuestMissionMasterData[]          missions;               // サブクエスト挑戦権ミッションデータ
        public UserSubQuestDetailData[]             user_event_quests;      // ユーザーサブクエストデータ
        public UserSubQuestMissionData[]            user_event_quest_missions;  // ユーザーサブクエストミッションデータ
    }
}
