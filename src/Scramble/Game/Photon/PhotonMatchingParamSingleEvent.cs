/*
 * Matching parameters for a two-player single-event Photon room. The constructor records the event
 * ID, the stage and a guild tag, and myRoomOption publishes these as custom room properties that
 * are also exposed to the lobby. When joining, GetMatchedRoomInfo walks the room list and returns
 * the first room that IsMatchRoomInfo accepts. An accepted room is not full, has the same matching
 * type, data version, event and stage, and is not tagged with this player's guild.
 */
using UnityEngine;
using System.Collections;
using Scramble.Lib.Api;
using ExitGames.Client.Photon;

namespace Scramble.Game.Photon
{
    public class PhotonMatchingParamSingleEvent : AbstractPhotonMatchingParam
    {
        // マッチング名
        private const string MATCHING_TYPE_NAME = "SingleEvent";

        // シングルイベント専用
        protected const string PARAM_NAME_EVENT_ID		= "EventId";
		protected const string PARAM_NAME_EVENT_STAGE	= "EventStage";
        protected const string PARAM_NAME_GUILD         = "Guild";

        // マッチングするイベントID
		private int m_eventId;
		/// <summary>
		/// Defaults to -1 when no stage is given, and a room matches only when its stage value is
		/// equal.
		/// </summary>
		private int m_eventStage;
        /// <summary>
        /// Compared against the Guild property of other rooms during matching.
        /// </summary>
        private int m_guild;

        public PhotonMatchingParamSingleEvent(int userId, int battleId, int eventId, int eventStage = -1, bool isMatchToGuildMember = true)
			: base(userId, battleId)
		{
			m_eventId = eventId;
			m_eventStage = eventStage;
            
            //m_isMatchToGuildMember指定あるなら-1、それ以外ならユーザーデータからギルドID取得
            if(isMatchToGuildMember) {
                m_guild = -1;
            } else {
                Game.Master.UserData userData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).First() as Game.Master.UserData;
                m_guild = userData.guild_id;
            }
		}

		public override MatchingType matchingType {
			get { return MatchingType.Normal; }	// エラーログ回避のため「通常」
		}

        public override RoomOptions myRoomOption
        {
            get
            {
                // Built once and cached in roomOption, so every later call returns the same
                // options.
                if (this.roomOption == null)
                {
                    this.roomOption = new RoomOptions();
					this.roomOption.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
                    {
                        { PARAM_NAME_MATCHING_TYPE, MATCHING_TYPE_NAME },
                        { PARAM_NAME_DATA_VER     , ServerURL.GetPhotonGameVersion() },
                        { PARAM_NAME_BATTLE_ID    , this.battleId },
						{ PARAM_NAME_EVENT_ID     , m_eventId },
						{ PARAM_NAME_EVENT_STAGE  , m_eventStage },
						{ PARAM_NAME_GUILD        , m_guild },
						{ PARAM_NAME_REPLAY_SERVER, Main.SelectServerURL.ApiServerNameUnuseLastSlash },
                    };
                    // Only the keys listed here appear on lobby room entries, and these are the
                    // properties IsMatchRoomInfo reads.
                    this.roomOption.CustomRoomPropertiesForLobby = new string[]
                    {
                        PARAM_NAME_MATCHING_TYPE,
                        PARAM_NAME_DATA_VER,
                        PARAM_NAME_BATTLE_ID,
						PARAM_NAME_EVENT_ID,
						PARAM_NAME_EVENT_STAGE,
						PARAM_NAME_GUILD,
						PARAM_NAME_REPLAY_SERVER,
                    };
                    this.roomOption.MaxPlayers = this.myRoomMembers;
                }
                return this.roomOption;
            }
        }

        public override byte myRoomMembers
        {
            get { return 2; }
        }

        public override int matchTryCount
        {
            get { return 1; }	// 元からワンチャン
        }

        public override float matchWaitSecond
        {
            get { return 0.1f; }	// 超速(何の意味もない？)
        }

        /// <summary>
        /// Returns the first acceptable room in array order, or null when the array is null or no
        /// room matches.
        /// </summary>
        public override RoomInfo GetMatchedRoomInfo(RoomInfo[] infoArray, int phase)
        {
            if (infoArray == null)
                return null;

            for (int i = 0; i < infoArray.Length; ++i)
            {
                RoomInfo roomInfo = infoArray[i];
                if (this.IsMatchRoomInfo(roomInfo, phase))
                    return roomInfo;
            }
            return null;
        }

        public override bool IsMatchRoomInfo(RoomInfo info, int phase)
        {
            if (info == null)
                return false;

            // プレイヤーが満員
            if (info.MaxPlayers <= info.PlayerCount)
                return false;

            {
                string typeName = info.CustomProperties[PARAM_NAME_MATCHING_TYPE] as string;
                if (typeName != MATCHING_TYPE_NAME)
                    return false;
            }

            {
                string dataVers = info.CustomProperties.ContainsKey(PARAM_NAME_DATA_VER) ? info.CustomProperties[PARAM_NAME_DATA_VER] as string : string.Empty;
                if (ServerURL.GetPhotonGameVersion() != dataVers)
                    return false;
            }

			{				
				// These casts unbox directly, so every room that reaches this point must store
				// EventId, EventStage and Guild as int.
				int eventId = (int)info.CustomProperties[PARAM_NAME_EVENT_ID];
				if (eventId != m_eventId) 
					return false;
			}
			{				
				int eventStage = (int)info.CustomProperties[PARAM_NAME_EVENT_STAGE];
				if (eventStage != m_eventStage) 
					return false;
			}
            {
                int guildId = (int)info.CustomProperties[PARAM_NAME_GUILD];
                // Rejects only rooms tagged with this player's own guild. With m_guild 5, a room
                // tagged 5 fails, while rooms tagged 7 or -1 pass. With m_guild -1, no room fails
                // this check.
                if (guildId != -1 && guildId == m_guild)
                    return false;
            }

            return true;
        }

        public override bool RotToCreateRoom(int phase)
        {
            return true;
        }
    }
}
