/*
 * Raises one stat of the owner by a compounding factor each time the ability resolves, until a
 * capped total is reached. The constructor reads three values from the ability record: the stat,
 * the per-step percentage and the cap percentage. SolveAbility multiplies the running total and
 * trims the last step so the total lands exactly on the cap. It then either heals by that fraction
 * of max HP or gives the owner a new long-lived buff carrying the factor.
 */
using Scramble.Stub.MasterAccessor;
using PRIVAVO;

namespace Scramble.InGame.Model.Ability
{
    /// <summary>
    /// 撃破時ステータスアップ
    /// </summary>
    public class UnitAbilityKillUp : UnitAbilityBase
    {
        /// <summary>
        /// Read from parameter 0 as an integer enum value; a value outside HP, ATTACK_POWER,
        /// BREAK_POWER, ATTACK_SPEED and MOVE_SPEED makes SolveAbility change only the running
        /// total.
        /// </summary>
        private Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget m_targetStatus;
        /// <summary>バフ上昇量</summary>
        private PRIVAVO.Unity.FixedPoint.FFloat64 m_quantity;
        /// <summary>バフの最大値(倍率)</summary>
        private PRIVAVO.Unity.FixedPoint.FFloat64 m_maxQuantity;
        /// <summary>現在のバフ倍率</summary>
        private PRIVAVO.Unity.FixedPoint.FFloat64 m_nowQuantity;

        public UnitAbilityKillUp(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_targetStatus = (Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget)((int)(abilityRecord.GetParameter(0)));
            // Per-step percentage, e.g. 110 means a factor of 1.1 per step; it is divided by 100
            // inside SolveAbility.
            m_quantity = abilityRecord.GetParameterFx(1);
            // The cap is kept as a factor, so a parameter of 150 becomes 1.5.
            m_maxQuantity = abilityRecord.GetParameterFx(2) / 100;
            // Starts at a factor of 1, so the running product begins with no bonus.
            m_nowQuantity = new PRIVAVO.Unity.FixedPoint.FFloat64(1);
        }

        public override void SolveAbility(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            // リミットに達しているならなら何もしない
            if (m_nowQuantity >= m_maxQuantity)
            {
                return;
            }

            // -100した100%以上は乗算で使えないので...
            PRIVAVO.Unity.FixedPoint.FFloat64 calcQuantity = m_quantity / 100;

            // Running product of every factor granted so far; with a step of 110 and a cap of 150
            // it goes 1.1, 1.21, 1.331, 1.4641, then 1.61051.
            m_nowQuantity *= calcQuantity;

            // 最大値でクランプ
            if (m_nowQuantity >= m_maxQuantity)
            {
                // Trims the last factor so the granted factors multiply out to the cap: 1.1 × 1.5
                // / 1.61051 ≈ 1.0245, and 1.4641 × 1.0245 ≈ 1.5. m_nowQuantity stays at 1.61051,
                // so the check at the top ends every later call.
                calcQuantity = calcQuantity * m_maxQuantity / m_nowQuantity;
            }

            switch(m_targetStatus)
            {
                case Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget.HP:

                    // 体力はバフ消滅しても回復は残したいので
                    int plusHp = (owner.unitHelth.GetMaxHpWithBuff(owner) * (calcQuantity - PRIVAVO.Unity.FixedPoint.FFloat64.kOne)).IntValue;
                    owner.unitHelth.AddHeal(owner, controller, plusHp);
                    break;
                case Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget.ATTACK_POWER:
                    // バフ生成 ※バフの都合上、存在時間とインターバルを10000000,0にする)
                    Scramble.InGame.Model.UnitBuff.BuffData attackBuffData = new Scramble.InGame.Model.UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);

                    // バフ内容生成
                    Scramble.InGame.Model.UnitBuff.BuffContentData attackBuffContentsData = new Scramble.InGame.Model.UnitBuff.BuffContentData(
                        Stub.MasterDataModel.BuffTargetStatus.ATTACK_POWER,
                        calcQuantity,
                        Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);

                    attackBuffData.contents.Add(attackBuffContentsData);

                    attackBuffData.isShowEffect = false;
                    // A factor below 1 (a step parameter under 100) is tagged DOWN, but the
                    // one-time effect shown afterwards is GENERAL_UP either way.
                    attackBuffData.buffKind = (calcQuantity >= PRIVAVO.Unity.FixedPoint.FFloat64.kOne ? Game.Master.BuffKind.UP : Game.Master.BuffKind.DOWN);

                    // SetBuff gets a fresh BuffData on every step, so each granted factor sits in
                    // its own buff instead of one buff being updated.
                    owner.unitBuff.SetBuff(attackBuffData);
                    owner.unitViewInfo.view.SetOnceBuffEffect(Scramble.InGame.View.UnitView.OnceBuffEffectType.GENERAL_UP, controller.viewManager);
                    break;
                case Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget.BREAK_POWER:
                    // The BREAK_POWER, ATTACK_SPEED and MOVE_SPEED cases repeat the ATTACK_POWER
                    // steps, with only the target status changed.
                    Scramble.InGame.Model.UnitBuff.BuffData breakBuffData = new Scramble.InGame.Model.UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                    Scramble.InGame.Model.UnitBuff.BuffContentData breakBuffContentsData = new Scramble.InGame.Model.UnitBuff.BuffContentData(
                        Stub.MasterDataModel.BuffTargetStatus.BREAK_POWER,
                        calcQuantity,
                        Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);

                    breakBuffData.contents.Add(breakBuffContentsData);

                    breakBuffData.isShowEffect = false;
                    breakBuffData.buffKind = (calcQuantity >= PRIVAVO.Unity.FixedPoint.FFloat64.kOne ? Game.Master.BuffKind.UP : Game.Master.BuffKind.DOWN);

                    owner.unitBuff.SetBuff(breakBuffData);
                    owner.unitViewInfo.view.SetOnceBuffEffect(Scramble.InGame.View.UnitView.OnceBuffEffectType.GENERAL_UP, controller.viewManager);
                    break;
                case Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget.ATTACK_SPEED:

                    Scramble.InGame.Model.UnitBuff.BuffData atkSpeedBuffData = new Scramble.InGame.Model.UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                    Scramble.InGame.Model.UnitBuff.BuffContentData atkSpeedBuffContentsData = new Scramble.InGame.Model.UnitBuff.BuffContentData(
                        Stub.MasterDataModel.BuffTargetStatus.ATTACK_SPEED,
                        calcQuantity,
                        Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);

                    atkSpeedBuffData.contents.Add(atkSpeedBuffContentsData);

                    atkSpeedBuffData.isShowEffect = false;
                    atkSpeedBuffData.buffKind = (calcQuantity >= PRIVAVO.Unity.FixedPoint.FFloat64.kOne ? Game.Master.BuffKind.UP : Game.Master.BuffKind.DOWN);

                    owner.unitBuff.SetBuff(atkSpeedBuffData);
                    owner.unitViewInfo.view.SetOnceBuffEffect(Scramble.InGame.View.UnitView.OnceBuffEffectType.GENERAL_UP, controller.viewManager);
                    break;
                case Scramble.Game.Master.UnitAbilityMasterData.StatusUpTarget.MOVE_SPEED:
                    Scramble.InGame.Model.UnitBuff.BuffData moveSpeedBuffData = new Scramble.InGame.Model.UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                    Scramble.InGame.Model.UnitBuff.BuffContentData moveSpeedBuffContentsData = new Scramble.InGame.Model.UnitBuff.BuffContentData(
                        Stub.MasterDataModel.BuffTargetStatus.MOVE_SPEED,
                        calcQuantity,
                        Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);

                    moveSpeedBuffData.contents.Add(moveSpeedBuffContentsData);

                    moveSpeedBuffData.isShowEffect = false;
                    moveSpeedBuffData.buffKind = (calcQuantity >= PRIVAVO.Unity.FixedPoint.FFloat64.kOne ? Game.Master.BuffKind.UP : Game.Master.BuffKind.DOWN);

                    owner.unitBuff.SetBuff(moveSpeedBuffData);
                    owner.unitViewInfo.view.SetOnceBuffEffect(Scramble.InGame.View.UnitView.OnceBuffEffectType.GENERAL_UP, controller.viewManager);
                    break;
                default:
                    break;
            }
        }
    }
}
