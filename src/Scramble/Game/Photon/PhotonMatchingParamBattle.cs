/*
 * Supplies the rules for rank-point based two-player battle matchmaking: the properties this
 * client advertises when it creates a room, how many phases a search may try, and how a lobby room
 * list is filtered and ranked. The constructor takes the user's arena point, rank data and guild
 * from the first UserData in ServerDataPool. For event quests it also keeps the event matching
 * ranges for the user's rank. IsMatchRoomInfo applies every filter to one room for one phase, and
 * GetMatchedRoomInfo uses it to pick the room whose rank point is closest to the user's own.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using System;
using System.Linq;

/// <summary>
/// マッチングパラメーター(バトル)
/// </summary>

namespace Scramble.Game.Photon
{
    public class PhotonMatchingParamBattle : AbstractPhotonMatchingParam
    {
        #region パラメーター

        //===========
        // FIELD
        //===========
        private int m_rankPoint;
        private int m_guild;

        //===========
        // CONST
        //===========
        private const string MATCHING_TYPE_NAME = "Battle";
        /// <summary>
        /// Keys written by myRoomOption and read back from other clients' rooms by IsMatchRoomInfo
        /// and GetMatchedRoomInfo, so both sides must use the same spelling.
        /// </summary>
        protected const string PARAM_NAME_RANK_POINT = "RankPoint";
        protected const string PARAM_NAME_GUILD = "Guild";
        /// <summary>
        /// Decides whether phase ranges come from m_eventRanges (EventQuest) or from
        /// m_rankData.matching_range_list.
        /// </summary>
        private BattleMasterData.eEventType m_eventType;
        private ArenaRankData m_rankData = null;
        /// <summary>
        /// Filled only for EventQuest; for other event types it stays null, and matchTryCount and
        /// IsMatchRoomInfo take their other branch.
        /// </summary>
        private EventMatchingRangeMasterData[] m_eventRanges = null;
        #endregion
        #region LIFE CYCLE

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotonMatchingParamBattle(int userId, int battleId, BattleMasterData.eEventType eventType)
            : base(userId, battleId)
        {
            // Arena point and guild id are copied as ints here, so later changes on the user data
            // are not seen by this object.
            var user = (ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData);
            m_rankPoint = user.arena_point;
            m_rankData = user.arena_rank_data;
            m_guild = user.guild_id;
            m_eventType = eventType;
            if (eventType == BattleMasterData.eEventType.EventQuest)
            {
                var eventbattle = EventBattleData.GetWithId(battleId);
                var eventRanges = EventMatchingRangeMasterData.GetMasterForEventMatchingRangeId(eventbattle.event_data.event_matching_range_id);
                // Keeps only the ranges whose rank equals the user's current rank; their count
                // becomes matchTryCount, and IsMatchRoomInfo picks one of them per phase.
                m_eventRanges = eventRanges.Where(x => x.rank == m_rankData.rank).ToArray();
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// マッチングタイプ
        /// </summary>
        public override MatchingType matchingType
        {
            get { return MatchingType.Normal; }
        }

        /// <summary>
        /// 自分が作るルーム設定を取得します。
        /// </summary>
        public override RoomOptions myRoomOption
        {
            get
            {
                // Built on the first read and cached in the base roomOption field, so later reads
                // return the values from that moment.
                if (roomOption == null)
                {
                    roomOption = new RoomOptions();

                    // 自分が作成するルームの属性
                    roomOption.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
                            {
                                { PARAM_NAME_MATCHING_TYPE,       MATCHING_TYPE_NAME },
                                { PARAM_NAME_DATA_VER,            ServerURL.GetPhotonGameVersion() },
                                { PARAM_NAME_BATTLE_ID,           battleId },
                                { PARAM_NAME_RANK_POINT,          m_rankPoint },
                                { PARAM_NAME_GUILD,               m_guild },
                                {PARAM_NAME_REPLAY_SERVER,		  Main.SelectServerURL.ApiServerNameUnuseLastSlash}
                            };

                    // ロビーで見れるルームの属性
                    roomOption.CustomRoomPropertiesForLobby = new[]
                            {
                                PARAM_NAME_MATCHING_TYPE,
                                PARAM_NAME_DATA_VER,
                                PARAM_NAME_BATTLE_ID,
                                PARAM_NAME_RANK_POINT,
                                PARAM_NAME_GUILD,
                                PARAM_NAME_REPLAY_SERVER
                            };

                    // Capacity comes from myRoomMembers, which is 2.
                    roomOption.MaxPlayers = myRoomMembers;
                }
                return roomOption;
            }
        }

        /// <summary>
        /// ルームを何人収容するか
        /// </summary>
        public override byte myRoomMembers
        {
            get { return 2; }
        }

        /// <summary>
        /// 試行できる回数
        /// </summary>
        public override int matchTryCount
        {
            get
            {
                if (m_eventType == BattleMasterData.eEventType.EventQuest)
                {
                    return m_eventRanges.Length;
                }

                // Outside event quests, the number of tries equals the number of phase entries in
                // the rank's matching range list.
                return m_rankData.matching_range_list.Count;
            }
        }

        /// <summary>
        /// マッチング試行ごとに待つ秒数
        /// </summary>
        public override float matchWaitSecond
        {
            get { return m_rankData.matching_retry_wait_sec; }
        }

        #endregion

        #region パブリック


        /// <summary>
        /// ルームリストから条件に一致するルームを取得します。
        /// 条件に合うルームがない場合、nullが返ってきます。
        /// </summary>
        public override RoomInfo GetMatchedRoomInfo(RoomInfo[] infoArray, int phase)
        {
            if (infoArray == null)
            {
                return null;
            }

            // The closest room below the user's rank point and the closest room at or above it are
            // tracked separately; a room with an equal point lands on the plus side with distance
            // 0.
            RoomInfo firstMinusInfo = null, firstPlusInfo = null;
            int minusValue = int.MaxValue, plusValue = int.MaxValue;

            for (int i = 0; i < infoArray.Length; i++)
            {
                RoomInfo info = infoArray[i];
                if (false == IsMatchRoomInfo(info, phase))
                {
                    continue;
                }

                // Rooms that reach this line have already had this property unboxed as an int in
                // IsMatchRoomInfo.
                int rankPoint = (int)info.CustomProperties[PARAM_NAME_RANK_POINT];
                if (rankPoint < m_rankPoint)
                {
                    int point = m_rankPoint - rankPoint;
                    if (firstMinusInfo == null || point < minusValue)
                    {
                        firstMinusInfo = info;
                        minusValue = point;
                    }
                }
                else
                {
                    int point = rankPoint - m_rankPoint;
                    if (firstPlusInfo == null || point < plusValue)
                    {
                        firstPlusInfo = info;
                        plusValue = point;
                    }
                }
            }

            // The comparison is strict, so a tie goes to the higher room: with an own point of
            // 1000 and candidates at 980 and 1020, both distances are 20 and the 1020 room is
            // returned. With no candidates both distances stay int.MaxValue, and the null plus
            // result is returned.
            return (minusValue < plusValue) ? firstMinusInfo : firstPlusInfo;
        }

        /// <summary>
        /// 指定のRoomInfoが条件を満たしているかを調べて返します。
        /// </summary>
        public override bool IsMatchRoomInfo(RoomInfo info, int phase)
        {
            if (info == null)
            {
                return false;
            }

            // 満員のルームは対象外
            if (info.MaxPlayers <= info.PlayerCount)
            {
                return false;
            }

            // 自分で作ったルームは対象外
            if (info.Name.StartsWith(userIdString))
            {
                return false;
            }

            // 条件不一致
            string matchingType = info.CustomProperties[PARAM_NAME_MATCHING_TYPE] as string;
            if (MATCHING_TYPE_NAME != matchingType)
            {
                return false;
            }

            // バージョン違い
            matchingType = info.CustomProperties.ContainsKey(PARAM_NAME_DATA_VER)
                ? info.CustomProperties[PARAM_NAME_DATA_VER] as string : string.Empty;
            // A room without the data-version property is compared as an empty string.
            if (ServerURL.GetPhotonGameVersion() != matchingType)
            {
                return false;
            }

            // バトルIDが違う
            int value = (int)info.CustomProperties[PARAM_NAME_BATTLE_ID];
            if (value != battleId)
            {
                return false;
            }

            // ギルドが一緒
            value = (int)info.CustomProperties[PARAM_NAME_GUILD];
            // A guild id of -1 on the room never excludes it; any other guild id equal to the
            // user's rejects the room, so members of one guild are not matched together.
            if (value != -1 && value == m_guild)
            {
                return false;
            }

            // ランクレンジチェック
            value = (int)info.CustomProperties[PARAM_NAME_RANK_POINT];
            if (m_eventType == BattleMasterData.eEventType.EventQuest)
            {
                // The phase selects the event range; a phase with no range entry rejects every
                // room.
                var range = m_eventRanges.FirstOrDefault(x => x.phase == phase);
                if (range == null)
                {
                    return false;
                }

                // The range test compares the user's own rank point with the room's rank point.
                return range.IsInner(m_rankPoint, value);
            }

            // The phase is used as a key into matching_range_list, and a phase without an entry
            // matches no room.
            if (!m_rankData.matching_range_list.ContainsKey(phase))
            {
                return false;
            }

            return m_rankData.matching_range_list[phase].IsInner(m_rankPoint, value);
        }

        /// <summary>
        /// 条件に合うルームがないなら自分でルームを作成するフェーズかどうか
        /// </summary>
        public override bool RotToCreateRoom( int phase )
        {
            // The create-room decision comes from the rank data's RotMatchingCreateRoom.
            return m_rankData.RotMatchingCreateRoom();
        }

        #endregion

    }
}
