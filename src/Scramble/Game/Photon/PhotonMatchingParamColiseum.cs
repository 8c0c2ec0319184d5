/*
 * Supplies matchmaking rules for coliseum rooms, which are matched by win count rather than rank
 * point. The constructor keeps the user's arena rank data, the win count passed in, and every
 * ColiseumMatchingRangeMasterData row from ServerDataPool. The rows whose win_count equals the
 * user's win count define the phases: their number is matchTryCount, and IsMatchRoomInfo looks one
 * up per phase to bound the room's win count. GetMatchedRoomInfo filters a lobby room list through
 * IsMatchRoomInfo and returns the candidate whose win count is nearest the user's.
 */
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using System;
using System.Linq;

namespace Scramble.Game.Photon
{
    public class PhotonMatchingParamColiseum : AbstractPhotonMatchingParam
    {
        #region パラメーター

        //===========
        // FIELD
        //===========
        private RoomOptions m_option;
        // BINDING MASTER DATA(マスターキャッシュ化)
        private ArenaRankData m_rankData;
        /// <summary>
        /// Win count supplied by the caller; it is advertised in this client's room and compared
        /// against other rooms' WinCount.
        /// </summary>
        private int m_winCount;
        /// <summary>
        /// Holds all coliseum range rows; they are filtered by win_count and phase at each use
        /// rather than once here.
        /// </summary>
        private ColiseumMatchingRangeMasterData[] m_matchingRanges;
        //===========
        // CONST
        //===========
        protected const string PARAM_NAME_WIN_COUNT = "WinCount";
        private const string MATCHING_TYPE_NAME = "Coliseum";

        #endregion
        #region LIFE CYCLE

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotonMatchingParamColiseum(int userId, int winCount, int battleId)
            : base(userId, battleId)
        {
            m_option = null;

            // UserDataの取得
            var user = (ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as UserData);

            // 現在位置データをランクデータから取得する
            m_rankData = user.arena_rank_data;

            m_winCount = winCount;
            m_matchingRanges = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ColiseumMatchingRangeMasterData).GetDataAll<ColiseumMatchingRangeMasterData>();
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
                // Built on the first read and cached in m_option rather than the base roomOption
                // field, so later reads return the values from that moment.
                if (m_option == null)
                {
                    m_option = new RoomOptions();

                    // 自分が作成するルームの属性
                    m_option.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
                            {
                                { PARAM_NAME_MATCHING_TYPE,        MATCHING_TYPE_NAME },
                                { PARAM_NAME_DATA_VER,             ServerURL.GetPhotonGameVersion() },
                                { PARAM_NAME_WIN_COUNT,            m_winCount },
                                { PARAM_NAME_BATTLE_ID,            battleId },
                                {PARAM_NAME_REPLAY_SERVER,		   Main.SelectServerURL.ApiServerNameUnuseLastSlash}
                            };

                    // ロビーで見れるルームの属性
                    m_option.CustomRoomPropertiesForLobby = new[]
                            {
                                PARAM_NAME_MATCHING_TYPE,
                                PARAM_NAME_DATA_VER,
                                PARAM_NAME_WIN_COUNT,
                                PARAM_NAME_BATTLE_ID,
                                PARAM_NAME_REPLAY_SERVER
                            };

                    m_option.MaxPlayers = myRoomMembers;
                }
                return m_option;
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
                // E.g. three rows whose win_count equals m_winCount give three tries; no such rows
                // give zero.
                return m_matchingRanges.Where(x => x.win_count == m_winCount).Count();
            }
        }

        /// <summary>
        /// マッチング試行ごとに待つ秒数
        /// </summary>
        public override float matchWaitSecond
        {
            // The retry wait still comes from the arena rank data, not from the coliseum rows.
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

            // Uses the same nearest-distance selection as battle matching, but over WinCount,
            // tracking rooms below the user's count and rooms at or above it separately.
            RoomInfo firstMinusInfo = null, firstPlusInfo = null;
            int minusValue = int.MaxValue, plusValue = int.MaxValue;

            for (int i = 0; i < infoArray.Length; i++)
            {
                RoomInfo info = infoArray[i];
                if (false == IsMatchRoomInfo(info, phase))
                {
                    continue;
                }

                int winCount = (int)info.CustomProperties[PARAM_NAME_WIN_COUNT];
                if (winCount < m_winCount)
                {
                    int point = m_winCount - winCount;
                    if (firstMinusInfo == null || point < minusValue)
                    {
                        firstMinusInfo = info;
                        minusValue = point;
                    }
                }
                else
                {
                    int point = winCount - m_winCount;
                    if (firstPlusInfo == null || point < plusValue)
                    {
                        firstPlusInfo = info;
                        plusValue = point;
                    }
                }
            }

            // Ties go to the room at or above the user's win count: with 3 own wins and candidates
            // at 2 and 4, the 4-win room is returned. With no candidates the result is null.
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
            if (ServerURL.GetPhotonGameVersion() != matchingType)
            {
                return false;
            }

            // バトルIDが違う
            var matchingBattleId = (int)info.CustomProperties[PARAM_NAME_BATTLE_ID];
            if (matchingBattleId != battleId)
            {
                return false;
            }

            // 勝数レンジチェック
            var pt = (int)info.CustomProperties[PARAM_NAME_WIN_COUNT];
            // The range is looked up by the own win count, and then the room's count is checked
            // against it through IsInner.
            var range = m_matchingRanges.Where(x => x.win_count == m_winCount).FirstOrDefault(x =>x.phase == phase);
            // A range row with id 0 is treated like a missing row for this phase.
            if (range == null || range.id==0)
            {
                return false;
            }
            return range.IsInner(m_winCount, pt);
        }

        /// <summary>
        /// 条件に合うルームがないなら自分でルームを作成するフェーズかどうか
        /// </summary>
        public override bool RotToCreateRoom( int phase )
        {
            // The create-room decision comes from the arena rank data.
            return m_rankData.RotMatchingCreateRoom();
        }

        #endregion
    }
}
