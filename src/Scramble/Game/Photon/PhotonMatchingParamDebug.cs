/*
 * Provides matchmaking rules for a debug match, where rooms are tagged with the "Debug" matching
 * type and accepted by type and data version. It passes battle id 0 to the base class, allows a
 * single try with a 0.1 second wait, and returns true from RotToCreateRoom for every phase.
 * GetMatchedRoomInfo returns the first room in list order that passes IsMatchRoomInfo, with no
 * ranking by distance.
 */
using Scramble.Game.Master;
using Scramble.Game.Photon;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;

namespace Scramble.Game.Photon
{
    public class PhotonMatchingParamDebug : AbstractPhotonMatchingParam
    {
        #region パラメーター

        //===========
        // CONST
        //===========
        private const string MATCHING_TYPE_NAME = "Debug";

        #endregion

        #region LIFE_CYCLE

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotonMatchingParamDebug(int userId)
            : base(userId, 0)
        {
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
                // Built on the first read and cached in the base roomOption field.
                if (roomOption == null)
                {
                    roomOption = new RoomOptions();

                    // 自分が作成するルームの属性
                    roomOption.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
                            {
                                { PARAM_NAME_MATCHING_TYPE,       MATCHING_TYPE_NAME },
                                { PARAM_NAME_DATA_VER,            ServerURL.GetPhotonGameVersion() },
                                { PARAM_NAME_BATTLE_ID,           battleId },
                                {PARAM_NAME_REPLAY_SERVER,		  Main.SelectServerURL.ApiServerNameUnuseLastSlash}
                            };

                    // ロビーで見れるルームの属性
                    roomOption.CustomRoomPropertiesForLobby = new[]
                            {
                                PARAM_NAME_MATCHING_TYPE,
                                PARAM_NAME_DATA_VER,
                                PARAM_NAME_BATTLE_ID,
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
                // A single try, with no phase ranges involved.
                return 1;
            }
        }

        /// <summary>
        /// マッチング試行ごとに待つ秒数
        /// </summary>
        public override float matchWaitSecond
        {
            // Fixed wait between tries, independent of any master data.
            get { return 0.1f; }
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

            // The first passing room is returned; unlike battle and coliseum matching, there is no
            // closest-value selection.
            for (int i = 0; i < infoArray.Length; i++)
            {
                RoomInfo info = infoArray[i];
                if (IsMatchRoomInfo(info, phase))
                {
                    return info;
                }
            }
            return null;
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

            // Only capacity, matching type and data version are compared here; neither battle id
            // nor room name takes part.
            return true;
        }

        /// <summary>
        /// 条件に合うルームがないなら自分でルームを作成するフェーズかどうか
        /// </summary>
        public override bool RotToCreateRoom( int phase )
        {
            // True for every phase.
            return true;
        }

        #endregion

    }
}
