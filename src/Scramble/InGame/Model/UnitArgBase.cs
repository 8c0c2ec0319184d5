/*
 * Carries everything a new unit is built from: its card, levels, spawn flags, group, buffs and
 * optional stat overrides. Each Set* method writes a value and raises its flag in one call, so
 * code that assigns a stat field directly must raise the matching flag as well. barrierHp,
 * maxBarrierHp and moveSpeed have no Set* method, so their flags are always set by hand.
 */
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
	/// <summary>
	/// ユニット生成時の引数. A value set through a Set* method replaces the master's value; the
	/// matching isUse* flag tells the unit to take it.
	/// </summary>
	public class UnitArgBase
	{
		/// <summary>
		/// Starts at level 1 unless the caller changes it.
		/// </summary>
		public int nowLevel = 1;
		public int singleAbilityLevel;
		public FFloat32 reductionMana;

		public bool isPrev;
		public bool isBoss;
		public bool isHerd;
		public bool isPlaySpawnVoice;
		public bool isPlayDieSe;
		public bool isTimerActive;
		public bool isAttackRangeActive;
		/// <summary>false: the status UI waits for Board.InitializeUnitUI (field built before the start).</summary>
		public bool initWithUI = true;
		public int spawnDelay;

		/// <summary>同時に出撃した群れ</summary>
		public ICollection<Unit>[] groups;
		public int groupsIndex;

		public Unit spawnOwner;
		public UnitBuff.BuffData attackBuff;
		public UnitBuff.BuffData[] initAttachBuff;
		public List<int> attackedUnitCreateId;

		public int hp;
		public bool isUseHp;
		public int maxHp;
		public bool isUseMaxHp;
		public int barrierHp;
		public bool isUseBarrierHp;
		public int maxBarrierHp;
		public bool isUseMaxBarrierHp;
		public int attackPower;
		public bool isUseAttackPower;
		public int breakPower;
		public bool isUseBreakPower;
		public FFloat32 moveSpeed;
		public bool isUseMoveSpeed;
		public int waitTime;
		public bool isUseWaitTime;
		public FFloat32 resurrectHpRate;
		/// <summary>
		/// This flag is named isSet rather than isUse, but SetResurrectHpRate raises it the same
		/// way.
		/// </summary>
		public bool isSetResurrectHpRate;
		public F32Vector3 shotPos;
		public bool isShotPos;

		/// <summary>
		/// Private and written only by SetCardID, so the ID and its record always change together.
		/// </summary>
		private int m_cardID;
		private CardRecord m_cardRecord;
		private int m_maxLevel;

		public int cardID { get { return m_cardID; } }
		public CardRecord cardRecord { get { return m_cardRecord; } }

		/// <summary>カードIDをセットするとカード情報も設定される</summary>
		public void SetCardID(int cardId)
		{
			m_cardID = cardId;
			// An ID of 0 means no card and leaves the record null, so GetRarity then reports
			// NORMAL.
			m_cardRecord = cardId != 0 ? MasterDataAccessor.GetCardRecord(cardId) : null;
		}

		/// <summary>カードのレアリティ: カードがなければ NORMAL</summary>
		public CardMasterData.eRarity GetRarity()
		{
			return m_cardRecord != null ? m_cardRecord.GetRarity() : CardMasterData.eRarity.NORMAL;
		}

		/// <summary>
		/// Stays 0 until SetMaxLevel is called.
		/// </summary>
		public int GetMaxLevel() { return m_maxLevel; }
		public void SetMaxLevel(int level) { m_maxLevel = level; }

		public void SetHp(int value) { hp = value; isUseHp = true; }
		public void SetMaxHp(int value) { maxHp = value; isUseMaxHp = true; }
		public void SetAttackPower(int value) { attackPower = value; isUseAttackPower = true; }
		public void SetBreakPower(int value) { breakPower = value; isUseBreakPower = true; }
		public void SetWaitTime(int value) { waitTime = value; isUseWaitTime = true; }
		public void SetResurrectHpRate(FFloat32 rate) { resurrectHpRate = rate; isSetResurrectHpRate = true; }
		public void SetShotPos(F32Vector3 pos) { shotPos = pos; isShotPos = true; }
	}
}
