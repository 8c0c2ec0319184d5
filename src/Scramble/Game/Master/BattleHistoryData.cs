/*
 * Holds one opponent entry from the battle history, with that player's profile values, points,
 * crush counts and deck detail. BattleResultScore folds the two crush counts into one score. Every
 * entry shares the same key and matches any search.
 */
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master {
    [Serializable]
    public class BattleHistoryData : AbstractData {
        /// <summary>対戦相手UserId</summary>
        public int user_id;
        /// <summary>自分がホストプレイヤーか</summary>
        public bool is_host;
        /// <summary>プレイヤー名</summary>
        public string user_name;
        /// <summary>プレイヤーレベル</summary>
        public int user_level;
        /// <summary>プレイヤーアイコンID</summary>
        public int user_icon_id;
        /// <summary>プレイヤーランク</summary>
        public int user_rank;
        /// <summary>アリーナPt</summary>
        public int user_arena_point;
        /// <summary>アリーナ変動Pt</summary>
        public int user_change_arena_point;
        /// <summary>バトル結果</summary>
        public int battle_result;
        /// <summary>砦撃破数</summary>
        public int crush_fort_count;
        /// <summary>本陣撃破数</summary>
        public int crush_camp_count;
        /// <summary>デッキ情報</summary>
        public HistoryDeckDetailData user_deck_detail;

        /// <summary>
        /// Any camp crush gives 3, whatever the fort count. Otherwise the fort count is returned
        /// unchanged. For example, camp 0 and forts 2 give 2, while camp 1 and forts 0 give 3.
        /// </summary>
        public int BattleResultScore
        {
            get
            {
                if (this.crush_camp_count >= 1)
                {
                    return 3;
                }

                return this.crush_fort_count;
            }
        }

        public override string PrimaryKey
        {
            get{ return string.Empty; }
        }
        
        /// <summary>
        /// Returns true for every option and object.
        /// </summary>
        public override bool IsMatch (string searchObject, object obj)
        {
            return true;
        }
    }
}
