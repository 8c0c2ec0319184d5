/*
 * Holds one buff's parameters as minimum and maximum pairs, stored in fixed-point FFloat64. Each
 * getter interpolates its pair linearly by unit level, using the fraction that GetLevelRate
 * computes from m_limitLevel. GetMaster reads the unit buff list from ServerDataPool and converts
 * the matching record. When the key is missing, it instead returns the constant record 0: limit
 * level 1, zero duration, every ratio 1, kind NONE and no heal or damage cut.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble
{
  namespace Stub
  {
    namespace MasterDataModel
    {
      public class BuffMasterData
      {
        public int m_buffId;
        public int m_limitLevel;
        public int m_buffTimeMin;
        public int m_buffTimeMax;
        public FFloat64 m_attackRatio;
        public FFloat64 m_maxAttackRatio;
        public FFloat64 m_destructionRatio;
        public FFloat64 m_maxDestructionRatio;
        public FFloat64 m_attackSpeedRatio;
        public FFloat64 m_maxAttackSpeedRatio;
        public FFloat64 m_speedRatio;
        public FFloat64 m_maxSpeedRatio;
        public int m_forcedRemoval;
        private int m_healMin;
        private int m_healMax;
        public FFloat64 m_damageCutMin;
        public FFloat64 m_damageCutMax;
        private BuffKind m_kind;
        public bool m_invalidDebuff;

        /// <summary>
        /// Callers reach this constructor only through GetMaster and GetConstMaster. It converts
        /// the float ratios to FFloat64 once, here, so the getters work purely in fixed point.
        /// </summary>
        private BuffMasterData(int buffId, int limitLevel, int minBuffMilliSec, int maxBuffMilliSec, float attackRatio, float maxattackRatio, float destructionRatio, float maxdestructionRatio, float attackSpeedRatio, float maxattackSpeedRatio, float speedRatio, float maxspeedRatio, int forcedRemoval, BuffKind kind, int healMin, int healMax, float damageCutMin, float damageCutMax, bool invalidDebuff)
        {
          this.m_buffId = buffId;
          this.m_limitLevel = limitLevel;
          this.m_buffTimeMin = minBuffMilliSec;
          this.m_buffTimeMax = maxBuffMilliSec;
          this.m_attackRatio = new FFloat64(attackRatio);
          this.m_maxAttackRatio = new FFloat64(maxattackRatio);
          this.m_destructionRatio = new FFloat64(destructionRatio);
          this.m_maxDestructionRatio = new FFloat64(maxdestructionRatio);
          this.m_attackSpeedRatio = new FFloat64(attackSpeedRatio);
          this.m_maxAttackSpeedRatio = new FFloat64(maxattackSpeedRatio);
          this.m_speedRatio = new FFloat64(speedRatio);
          this.m_maxSpeedRatio = new FFloat64(maxspeedRatio);
          this.m_healMin = healMin;
          this.m_healMax = healMax;
          this.m_damageCutMin = new FFloat64(damageCutMin);
          this.m_damageCutMax = new FFloat64(damageCutMax);
          this.m_forcedRemoval = forcedRemoval;
          this.m_kind = kind;
          this.m_invalidDebuff = invalidDebuff;
        }

        /// <summary>
        /// Compounds rather than interpolates. It starts from m_healMin and multiplies by
        /// LEVEL_UP_STATUS_RATE once for each level above 1, then rounds. Level 3 with healMin 100
        /// gives 100 × rate × rate. A level of 1 or less runs no iterations and returns m_healMin.
        /// </summary>
        public int GetHealValue(int unitLevel)
        {
          FFloat64 heal = new FFloat64(this.m_healMin);
          for (int count = unitLevel - 1, index = 0; index < count; ++index)
            heal *= Scramble.Game.Master.UnitMasterData.LEVEL_UP_STATUS_RATE;
          return heal.Round();
        }

        public BuffKind GetBuffKind()
        {
          return this.m_kind;
        }

        /// <summary>
        /// Maps a level to (level − 1) / (m_limitLevel − 1), so level 1 gives 0 and level
        /// m_limitLevel gives 1. For example, limit 5 at level 3 gives 2 / 4 = 0.5. The result is
        /// not clamped, so levels outside 1..limit extrapolate past the minimum or maximum.
        /// </summary>
        private FFloat64 GetLevelRate(int level)
        {
          // A limit of 1 or less would make the divisor zero or negative. Such buffs instead
          // always use rate 1, meaning the maximum value.
          if (this.m_limitLevel <= 1)
            return new FFloat64(1);
          FFloat64 levelValue = new FFloat64();
          levelValue.IntValue = level;
          return (levelValue - 1) / (this.m_limitLevel - 1);
        }

        /// <summary>
        /// Interpolates between the minimum and maximum durations, both in milliseconds. For
        /// example, a minimum of 1000, a maximum of 3000 and rate 0.5 give 1000 + 2000 × 0.5 =
        /// 2000.
        /// </summary>
        public int GetBuffTime(int level)
        {
          FFloat64 levelRate = this.GetLevelRate(level);
          FFloat64 timeMax = new FFloat64(this.m_buffTimeMax);
          FFloat64 timeMin = new FFloat64(this.m_buffTimeMin);
          return (this.m_buffTimeMin + (timeMax - timeMin) * levelRate).IntValue;
        }

        public FFloat64 GetAttackRatio(int level)
        {
          // This formula, min + (max − min) × rate, is repeated by each of the ratio getters
          // below.
          return this.m_attackRatio + (this.m_maxAttackRatio - this.m_attackRatio) * this.GetLevelRate(level);
        }

        public FFloat64 GetDestructionRatio(int level)
        {
          return this.m_destructionRatio + (this.m_maxDestructionRatio - this.m_destructionRatio) * this.GetLevelRate(level);
        }

        public FFloat64 GetAttackSpeedRatio(int level)
        {
          return this.m_attackSpeedRatio + (this.m_maxAttackSpeedRatio - this.m_attackSpeedRatio) * this.GetLevelRate(level);
        }

        public FFloat64 GetSpeedRatio(int level)
        {
          return this.m_speedRatio + (this.m_maxSpeedRatio - this.m_speedRatio) * this.GetLevelRate(level);
        }

        public FFloat64 GetDamageCutRatio(int level)
        {
          return this.m_damageCutMin + (this.m_damageCutMax - this.m_damageCutMin) * this.GetLevelRate(level);
        }

        /// <summary>
        /// The key is searched as a string. A missing key falls back to GetDefaultMaster instead of
        /// returning null.
        /// </summary>
        public static BuffMasterData GetMaster(int primaryKey)
        {
          UnitBuffMasterList buffMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UnitBuffMasterData) as UnitBuffMasterList;
          UnitBuffMasterData buffData = buffMasterList.Search(primaryKey.ToString()) as UnitBuffMasterData;
          return buffData != null ? BuffMasterData.ConvertMasterData(buffData) : BuffMasterData.GetDefaultMaster();
        }

        private static BuffMasterData ConvertMasterData(UnitBuffMasterData data)
        {
          // The server's level_max becomes m_limitLevel and its knocking_direction becomes
          // m_forcedRemoval; the duration fields are taken as milliseconds.
          return new BuffMasterData(data.id, data.level_max, data.duration_min, data.duration_max, data.attack_effect_min, data.attack_effect_max, data.destruction_effect_min, data.destruction_effect_max, data.aspd_effect_min, data.aspd_effect_max, data.speed_effect_min, data.speed_effect_max, data.knocking_direction, data.kind_enum, data.heal_min, data.heal_max, data.damage_cut_min, data.damage_cut_max, data.invalid_debuff);
        }

        public static BuffMasterData GetDefaultMaster()
        {
          return BuffMasterData.GetConstMaster(0);
        }

        public static BuffMasterData GetConstMaster(int recordId)
        {
          BuffMasterData buffMasterData = null;
          // Only record 0 is defined, so any other id returns null.
          switch (recordId)
          {
            case 0:
              buffMasterData = new BuffMasterData(recordId, 1, 0, 0, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 0, BuffKind.NONE, 0, 0, 0.0f, 0.0f, false);
              break;
          }
          return buffMasterData;
        }
      }
    }
  }
}
