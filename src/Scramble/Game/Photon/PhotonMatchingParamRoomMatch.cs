/*
 * Provides matchmaking rules for a private room match, where two players meet by sharing a room
 * id. The constructor maps the create, join and already-in-room flags to a MatchingType and stores
 * only a SHA-1 hash of the room id. That hash is advertised in the lobby and compared in
 * IsMatchRoomInfo, so both players must pass the same room id. The room also carries the rule and
 * a battle count: GetMyRoomBattleCount reads the count back from the current Photon room, and
 * ResetRoomCustomProperties rewrites the properties from the cached options when this client is
 * master.
 */
using Norberex.BaseSystem.Http;
using Norberex.Util;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.Photon;
using System.Security.Cryptography;
using UnityEngine;

namespace Scramble.Game.Photon
{
    /// <summary>
    /// ルームで対戦する用のパラメーター
    /// </summary>
    public class PhotonMatchingParamRoomMatch : AbstractPhotonMatchingParam
    {
        #region パラメーター

        //===========
        // CONST
        //===========
        private const string MATCHING_TYPE_NAME = "RoomMatch";

        /// <summary>
        /// Battle count given at construction; it is written into the room's BattleCount property.
        /// </summary>
        public int battleCount { get; private set; }

        //===========
        // VARIABLE
        //===========
        public const string PARAM_NAME_ROOM_ID = "RoomId";
        /// <summary>
        /// Public so that code outside this class can read the same room property keys.
        /// </summary>
        public const string PARAM_NAME_ROOM_RULE = "Rule";
        public const string PARAM_NAME_BATTLE_COUNT = "BattleCount";
        private MatchingType m_type;
        private string m_roomIdHash;
        private MatchingManager.eRule m_rule;

        #endregion
        #region LIFE CYCLE

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotonMatchingParamRoomMatch(int userId, bool isCreate, bool isAlreadyInroom, string roomId, MatchingManager.eRule rule, int battleId, int battleCount)
            : base(userId, battleId)
        {
            // Being already in a room takes precedence over isCreate.
            if (isAlreadyInroom)
            {
                m_type = MatchingType.AlreayInRoom;
            }
            else
            {
                m_type = isCreate ? MatchingType.CreateOnly : MatchingType.JoinOnly;
            }
            // The raw room id is not kept; only its hash is stored and advertised.
            m_roomIdHash = GetHash(roomId);
            m_rule = rule;
            this.battleCount = battleCount;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// マッチングタイプ
        /// </summary>
        public override MatchingType matchingType
        {
            get { return m_type; }
        }

        /// <summary>
        /// 自分が作るルーム設定を取得します。
        /// </summary>
        public override RoomOptions myRoomOption
        {
            get
            {
                // Cached after the first build, so ResetRoomCustomProperties restores the values
                // as they were at that first read, including battleCount.
                if (roomOption == null)
                {
                    roomOption = new RoomOptions();

                    // 自分が作成するルームの属性
                    roomOption.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
                            {
                                { PARAM_NAME_MATCHING_TYPE,       MATCHING_TYPE_NAME },
                                { PARAM_NAME_DATA_VER,            ServerURL.GetPhotonGameVersion() },
                                { PARAM_NAME_BATTLE_ID,           battleId },
                                { PARAM_NAME_BATTLE_COUNT,        battleCount },
                                { PARAM_NAME_ROOM_ID,             m_roomIdHash },
                                { PARAM_NAME_ROOM_RULE,           m_rule },
                                {PARAM_NAME_REPLAY_SERVER,		  Main.SelectServerURL.ApiServerNameUnuseLastSlash}
                            };

                    // ロビーで見れるルームの属性
                    roomOption.CustomRoomPropertiesForLobby = new[]
                            {
                                PARAM_NAME_MATCHING_TYPE,
                                PARAM_NAME_DATA_VER,
                                PARAM_NAME_BATTLE_ID,
                                PARAM_NAME_BATTLE_COUNT,
                                PARAM_NAME_ROOM_ID,
                                PARAM_NAME_ROOM_RULE,
                                PARAM_NAME_REPLAY_SERVER
                            };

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
                // A single try, since a room is found by an exact id rather than by widening
                // ranges.
                return 1;
            }
        }

        /// <summary>
        /// マッチング試行ごとに待つ秒数
        /// </summary>
        public override float matchWaitSecond
        {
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

            // The first room in list order that passes the checks is returned.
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

            // RoomID不一致
            matchingType = info.CustomProperties.ContainsKey(PARAM_NAME_ROOM_ID)
                ? info.CustomProperties[PARAM_NAME_ROOM_ID] as string : string.Empty;
            if (m_roomIdHash != matchingType)
            {
                return false;
            }

            // バージョン違い
            matchingType = info.CustomProperties.ContainsKey(PARAM_NAME_DATA_VER)
                ? info.CustomProperties[PARAM_NAME_DATA_VER] as string : string.Empty;
            if (ServerURL.GetPhotonGameVersion() != matchingType)
            {
                // マスターデータバージョンチェック失敗
                HttpManager httpMng = HttpManager.Instance;
                // Shows an error dialog through HttpManager's coroutine runner and still rejects
                // the room; a scan can start one dialog for each such room.
                httpMng.StartCoroutine(
                    Menu_ErrorDialog.CreateInstance.Setup_Login(
                        "E30003",
                        "データが古いため、マッチングに失敗しました。"
                    )
                );

                return false;
            }

            return true;
        }

        //-------------------------------
        // PRIVATE
        //------

        /// <summary>
        /// パスワードをハッシュ化して返します。
        /// </summary>
        private static string GetHash(string password)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            // A fixed prefix is prepended to the room id before UTF-8 encoding, so equal room ids
            // on two devices give equal hashes.
            var p = StringUtil.Utf8ToArray("You must not do reverse engineering. :  " + password);
            byte[] outStrBytes = sha1.ComputeHash(p);
            // Releases the hash provider's resources once the digest has been taken.
            sha1.Clear();
            // The 20-byte SHA-1 digest is turned into a string by ByteUtil.DumpString so it can be
            // stored as a room property.
            return ByteUtil.DumpString(outStrBytes);
        }

        /// <summary>
        /// 条件に合うルームがないなら自分でルームを作成するフェーズかどうか
        /// </summary>
        public override bool RotToCreateRoom( int phase )
        {
            // True for every phase.
            return true;
        }

        /// <summary>
        /// 現在のルームの試合回数を取得する
        /// </summary>
        public int GetMyRoomBattleCount()
        {
            object value = null;
            // Reads the current room from PhotonNetwork directly rather than through
            // PhotonManager.
            var room = PhotonNetwork.room;
            if (room != null)
            {
                if (room.CustomProperties.TryGetValue(PARAM_NAME_BATTLE_COUNT, out value))
                {
                    return (int)value;
                }
            }

            // -1 means the client is not in a room or the room has no BattleCount property.
            return -1;
        }

        /// <summary>
        /// 現在部屋のプロパティを初期化
        /// </summary>
        public override void ResetRoomCustomProperties()
        {
            // Only the master client writes, so the room properties are reset once rather than by
            // both players.
            if (PhotonManager.Instance.IsMasterClient())
            {
                PhotonManager.Instance.SetRoomCustomProperties(myRoomOption.CustomRoomProperties);
            }
        }

        #endregion

    }

}
