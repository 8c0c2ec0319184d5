/*
 * Holds the identity and setup of one unit: owner side, master id, type, level, rarity and flags,
 * all copied from the record and argument at construction. Creation ids come from a static counter
 * shared by every instance, which ResetCreateID sets back to 0. Side queries map the owner to a
 * board side through Utility.
 */
using static Scramble.InGame.Model.Board;
using static Scramble.InGame.Model.Player;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Util;
using Scramble.Stub.MasterAccessor;
using System.Runtime;
using Unity.IL2CPP.CompilerServices;
namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitCreateInfo
	{
		/// <summary>
		/// Shared by all units. GetNewCreateID increments before returning, so the first id after a
		/// reset is 1.
		/// </summary>
		private static int m_nextCreateId = 0;
		private int m_createId;
		private ConnectionType m_ownerType;
		private FFloat32 m_reductionMana;
		private int m_nowlevel;
		private int m_maxLevel;
		private CardMasterData.eRarity m_rarity;
		private int m_masterId;
		private UnitMasterData.UnitType m_type;
		private UnitMasterData.eKind m_raceType;
		private bool m_isPrev;
		private bool m_isBoss;
		private bool m_isHerd;
		private CardRecord m_cardRecord;
		public int createId
		{
			get
			{
				return this.m_createId;
			}
			set
			{
				this.m_createId = value;
			}
		}
		public ConnectionType ownerType
		{
			get
			{
				return this.m_ownerType;
			}
			set
			{
				this.m_ownerType = value;
			}
		}
		public FFloat32 reductionMana
		{
			get
			{
				return this.m_reductionMana;
			}
			set
			{
				this.m_reductionMana = value;
			}
		}
		public int nowlevel
		{
			get
			{
				return this.m_nowlevel;
			}
		}
		public int maxLevel
		{
			get
			{
				return this.m_maxLevel;
			}
		}
		public CardMasterData.eRarity rarity
		{
			get
			{
				return this.m_rarity;
			}
		}
		public int unitMasterId
		{
			get
			{
				return this.m_masterId;
			}
		}
		public UnitMasterData.UnitType unitType
		{
			get
			{
				return this.m_type;
			}
		}
		public UnitMasterData.eKind raceType
		{
			get
			{
				return this.m_raceType;
			}
		}
		public bool isPrev
		{
			get
			{
				return this.m_isPrev;
			}
			set
			{
				this.m_isPrev = value;
			}
		}
		public bool isBoss
		{
			get
			{
				return this.m_isBoss;
			}
		}
		public bool isHerd
		{
			get
			{
				return this.m_isHerd;
			}
		}
		public CardRecord cardRecord
		{
			get
			{
				return this.m_cardRecord;
			}
		}
		/// <summary>
		/// The team opposing the owner's board side.
		/// </summary>
		public Side rivalTeam
		{
			get
			{
				return Utility.GetBoardSide(this.ownerType).GetRivalTeam();
			}
		}
		public UnitCreateInfo(ConnectionType ownerType, UnitRecord unitRecord, UnitArgBase unitArg)
		{
			// Stays -1 until a caller assigns an id, for example one from GetNewCreateID.
			this.m_createId = -1;
			this.m_ownerType = ownerType;
			this.m_type = unitRecord.GetUnitType();
			this.m_raceType = unitRecord.GetRaceType();
			this.m_masterId = unitRecord.GetUnitId();
			this.m_reductionMana = unitArg.reductionMana;
			this.m_nowlevel = unitArg.nowLevel;
			this.m_maxLevel = unitArg.GetMaxLevel();
			this.m_rarity = unitArg.GetRarity();
			this.m_isPrev = unitArg.isPrev;
			this.m_isBoss = unitArg.isBoss;
			this.m_isHerd = unitArg.isHerd;
			// A card id of 0 means no card, which leaves cardRecord null.
			if (unitArg.cardID != 0)
			{
				this.m_cardRecord = MasterDataAccessor.GetCardRecord(unitArg.cardID);
			}
		}
		/// <summary>
		/// Compares the owner with this device's own connection, whereas IsPlayerTeam checks the
		/// owner's team side.
		/// </summary>
		public bool IsMyPlayerUnit()
		{
			return Utility.GetMyDeviceConnectionType() == this.ownerType;
		}
		public bool IsPlayerTeam()
		{
			return Utility.GetBoardSide(this.ownerType) == Side.PLAYER_TEAM;
		}
		public bool IsRivalTeam()
		{
			return Utility.GetBoardSide(this.ownerType) == Side.ENEMY_TEAM;
		}
		public static int GetNewCreateID()
		{
			UnitCreateInfo.m_nextCreateId++;
			return UnitCreateInfo.m_nextCreateId;
		}
		public static void ResetCreateID()
		{
			UnitCreateInfo.m_nextCreateId = 0;
		}
		/// <summary>
		/// CAMP_WALL, CAMP and FORT are the types that count as base units.
		/// </summary>
		public bool IsBaseUnit()
		{
			return this.unitType == UnitMasterData.UnitType.CAMP_WALL || this.unitType == UnitMasterData.UnitType.CAMP || this.unitType == UnitMasterData.UnitType.FORT;
		}
	}
}
