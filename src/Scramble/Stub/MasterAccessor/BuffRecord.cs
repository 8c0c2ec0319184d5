/*
 * Binds a buff master entry to one buff level, so level-dependent values can be read without
 * passing the level again. Each level-dependent ratio comes in two forms: the Fx getter returns
 * the FFloat64 from the master unchanged, and the plain getter converts it to float through
 * FloatValue.
 */
using UnityEngine;
using Scramble.Game.Master;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Stub.MasterAccessor
{
    public class BuffRecord
    {
        private Stub.MasterDataModel.BuffMasterData m_master;
        private int m_level;

        /// <summary>
        /// No test-data fallback or null check is applied to the lookup result. The level is stored
        /// as given, with no range check, and is passed to every level-dependent lookup below.
        /// </summary>
        private BuffRecord(int buffId, int level)
        {
            m_master = Stub.MasterDataModel.BuffMasterData.GetMaster(buffId);
            m_level = level;
        }

        public static BuffRecord Create(int buffId, int level)
        {
            return new BuffRecord(buffId, level);
        }

        public int GetBuffId()
        {
            return m_master.m_buffId;
        }

        public int GetBuffTime()
        {
            return m_master.GetBuffTime(m_level);
        }

        public float GetAttackRaito()
        {
            return m_master.GetAttackRatio(m_level).FloatValue;
        }

        public FFloat64 GetAttackRaitoFx()
        {
            return m_master.GetAttackRatio(m_level);
        }

        public float GetDestructionRaito()
        {
            return m_master.GetDestructionRatio(m_level).FloatValue;
        }

        public FFloat64 GetDestructionRaitoFx()
        {
            return m_master.GetDestructionRatio(m_level);
        }

        public float GetAttackSpeedRaito()
        {
            return m_master.GetAttackSpeedRatio(m_level).FloatValue;
        }

        public FFloat64 GetAttackSpeedRaitoFx()
        {
            return m_master.GetAttackSpeedRatio(m_level);
        }

        public float GetSpeedRaito()
        {
            return m_master.GetSpeedRatio(m_level).FloatValue;
        }

        public FFloat64 GetSpeedRaitoFx()
        {
            return m_master.GetSpeedRatio(m_level);
        }

        /// <summary>
        /// Read directly from the entry, so the value does not depend on the stored level.
        /// </summary>
        public int GetForcedRemoval()
        {
            return m_master.m_forcedRemoval;
        }

        public int GetHealValue()
        {
            return m_master.GetHealValue(m_level);
        }

        public BuffKind GetBuffKind()
        {
            return m_master.GetBuffKind();
        }

        public float GetDamageCutRatio()
        {
            return m_master.GetDamageCutRatio(m_level).FloatValue;
        }

        public FFloat64 GetDamageCutRatioFx()
        {
            return m_master.GetDamageCutRatio(m_level);
        }

        /// <summary>
        /// Also level-independent, like GetForcedRemoval and GetBuffKind.
        /// </summary>
        public bool GetInvalidDebuffEnable()
        {
            return m_master.m_invalidDebuff;
        }

    }
}
