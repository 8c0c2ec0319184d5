/*
 * Copies a unit's live stats into public fields so they can be inspected on this component in the
 * Unity editor. Setup stores the owner. UpdateView then reads state, level, health, attack,
 * movement, timing and weight. It converts fixed-point values through FloatValue, then reads each
 * buffed status as an additive and a ratio total. Finally it records the remaining time of every
 * active buff.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using static Scramble.InGame.Utility;
using Scramble.Lib.Util;
using Scramble.Stub;
using MasterDataModel = Scramble.Stub.MasterDataModel;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.InGame.View
{
    public class UnitDebugView : MonoBehaviour
    {
        /// <summary>
        /// Owner stored by Setup; UpdateView reads the buff-time list from this field rather than
        /// from its parameter.
        /// </summary>
        Unit m_owner;

        /// <summary>
        /// Text form of the owner's current state value.
        /// </summary>
        public string m_state;
        public int m_createId;
        public int m_level;
        /// <summary>
        /// Max HP without buffs, next to m_buffedMaxHp, which includes them, so the buff effect can
        /// be compared directly.
        /// </summary>
        public int m_maxLevel;
        public int m_hp;
        public int m_maxHp;
        public int m_buffedMaxHp;
        public int m_attackPower;
        /// <summary>
        /// Attack speed after buffs, as computed by the unit's attack component for this owner.
        /// </summary>
        public float m_buffedAttackSpeed;
        public int m_breakPower;
        public float m_movePower;
        public float m_moveSpeed;
        public float m_buffedMoveSpeed;
        /// <summary>
        /// Attack interval and its running counter, copied as they are so progress toward the next
        /// attack can be watched.
        /// </summary>
        public float m_attackTime;
        public float m_attackTimeCount;
        public int m_waitBeforeAttack;
        public int m_delayTime;
        public int m_weight;

        /// <summary>
        /// Each pair below holds one status's buff totals: the Add field from ADDITION buffs and
        /// the Ratio field from INTEGRATION buffs.
        /// </summary>
        public float m_buffAttackAdd;
        public float m_buffAttackRatio;
        public float m_buffBreakAdd;
        public float m_buffBreakRatio;
        public float m_buffAttackSpeedAdd;
        public float m_buffAttackSpeedRatio;
        public float m_buffMoveSpeedAdd;
        public float m_buffMoveSpeedRatio;
        public float m_buffSpawnSpeedAdd;
        public float m_buffSpawnSpeedRatio;
        public float m_buffHpAdd;
        public float m_buffHpRatio;
        public float m_buffTowerActiveAdd;
        public float m_buffTowerActiveRatio;
        public float m_buffSurviveTimeAdd;
        public float m_buffSurviveTimeRatio;

        public int m_timeCount;


        /// <summary>
        /// One entry per active buff, in the same order as the owner's buff list.
        /// </summary>
        public int[] m_buffTime;

        public void Setup(Unit owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Overwrites every field with a fresh snapshot each call; nothing is accumulated between
        /// calls.
        /// </summary>
        private void UpdateView(Unit owner)
        {
            m_state = owner.currentState.ToString();
            m_createId = owner.unitCreateInfo.createId;
            m_level = owner.unitCreateInfo.nowlevel;
            m_maxLevel = owner.unitCreateInfo.maxLevel;
            m_hp = owner.unitHelth.hp;
            m_maxHp = owner.unitHelth.GetBaseMaxHp();
            m_buffedMaxHp = owner.unitHelth.GetMaxHpWithBuff(owner);
            m_attackPower = owner.unitAttack.attackPower;
            m_buffedAttackSpeed = owner.unitAttack.GetAttackSpeed(owner).FloatValue;
            m_breakPower = owner.unitAttack.breakPower;
            m_movePower = owner.unitMove.movePower.FloatValue;
            m_moveSpeed = owner.unitMove.moveSpeedRate.FloatValue;
            m_buffedMoveSpeed = owner.unitMove.GetMoveSpeed(owner).FloatValue;
            m_attackTime = owner.unitAttack.attackTime;
            m_attackTimeCount = owner.unitAttack.attackTimeCount;
            m_waitBeforeAttack = owner.unitAttack.waitBeforeAttack;
            m_delayTime = owner.unitAttack.delayTime;
            m_weight = owner.unitBody.weight;
            m_timeCount = owner.timeCount; 

            // Two queries per status, ADDITION then INTEGRATION, converted from fixed point to
            // float for display.
            m_buffAttackAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.ATTACK_POWER, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffAttackRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.ATTACK_POWER, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;
            m_buffBreakAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.BREAK_POWER, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffBreakRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.BREAK_POWER, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;
            m_buffAttackSpeedAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.ATTACK_SPEED, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffAttackSpeedRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.ATTACK_SPEED, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;
            m_buffMoveSpeedAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.MOVE_SPEED, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffMoveSpeedRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.MOVE_SPEED, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;

            m_buffSpawnSpeedAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.SPAWN_SPEED, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffSpawnSpeedRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.SPAWN_SPEED, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;
            m_buffHpAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.HP, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffHpRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.HP, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;
            m_buffTowerActiveAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.TOWER_ACTIVE_POWER, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffTowerActiveRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.TOWER_ACTIVE_POWER, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;
            m_buffSurviveTimeAdd = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.SURVIVE_TIME, MasterDataModel.BuffCalcOperator.ADDITION).FloatValue;
            m_buffSurviveTimeRatio = owner.unitBuff.GetBuffQuantity(MasterDataModel.BuffTargetStatus.SURVIVE_TIME, MasterDataModel.BuffCalcOperator.INTEGRATION).FloatValue;

            // Reallocated on every call and sized to the current buff count, so an owner with no
            // buffs gets an empty array.
            int length = m_owner.unitBuff.buffs.Count;
            m_buffTime = new int[length];
            for (int j = 0; j < length; j++)
            {
                m_buffTime[j] = m_owner.unitBuff.buffs[j].remainingTime;
            }

        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
