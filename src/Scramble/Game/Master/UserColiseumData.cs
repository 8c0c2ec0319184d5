/*
 * Holds one coliseum challenge row for a user. It is stored and found by battle_id rather than by
 * its own id. status holds the raw number, and status_enum reads it as eStatus. IsMatch answers
 * "id" and "battle_id" queries for list scans.
 */
using UnityEngine;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
    /// <summary>
    /// Records one challenge: the opponent's static deck, win and loss counts, and progress through
    /// eStatus.
    /// </summary>
    [System.Serializable]
    //-------------------------------------------------------------------------
    public class UserColiseumData : AbstractData
    {
        /// <summary>
        /// Values run 0 to 3 in declaration order. A stored status outside that range still casts,
        /// but matches no named value.
        /// </summary>
        public enum eStatus
        {
            None = 0,     // 無し.
            Challenging,  // 挑戦中.
            Done,         // 結果確定済み
            Received,     // 報酬回収済み
        }

        //-------------------------------------------------------------------------
        [SerializeField]
        public int    id;               // ユーザコロシアムID.
        [SerializeField]
        public int    user_id;          // ユーザID.
        [SerializeField]
        public int    battle_id;        // バトルID.
        [SerializeField]
        public int    status;           // ステータス.
        [SerializeField]
        public int    static_deck_id;   // 対戦相手のデッキ.
        [SerializeField]
        public int    win_count;        // 勝利数.
        [SerializeField]
        public int    lose_count;       // 敗北数.

        //-------------------------------------------------------------------------
        public UserColiseumData()
            : base()
        {
        }

        //-------------------------------------------------------------------------
        //ステータス
        public eStatus status_enum { get { return (eStatus)this.status; } }

        //-------------------------------------------------------------------------
        //バトルIDで取得
        public static UserColiseumData GetWithBattleId( int battleId )
        {
            ServerDataPool sdp = ServerDataPool.Instance;
            UserColiseumData returnData = sdp.GetList( ServerDataPool.eDataType.UserColiseumData ).Search( battleId.ToString() ) as UserColiseumData;
            return returnData;
        }

        //-------------------------------------------------------------------------
        public override string PrimaryKey
        {
            // The key is battle_id, so GetWithBattleId can pass the battle id string straight to
            // Search.
            get
            {
                return this.battle_id.ToString();
            }
        }

        //-------------------------------------------------------------------------
        public override bool IsMatch( string searchObject, object obj )
        {
            switch ( searchObject )
            {
                // The cast needs a boxed int, and any other key gives false.
                case "id":
                    return ((int)obj == this.id);
                case "battle_id":
                    return ((int)obj == this.battle_id);
                default:
                    return false;
            }
        }
    }
}
