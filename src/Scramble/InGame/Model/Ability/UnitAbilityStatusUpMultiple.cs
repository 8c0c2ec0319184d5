/*
 * Changes one owner stat, picked by parameter 0, by the percentage in parameter 1. The percentage
 * becomes a multiplier, which max HP, attack power, break power, attack speed and move speed
 * receive through hidden INTEGRATION buffs lasting 10000000. HP is healed by a share of max HP,
 * and the respawn wait is scaled with an inverse animation speed. Stats without a case are left
 * unchanged.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;
using Scramble.Game.Master;

namespace Scramble.InGame.Model.Ability
{
    //設定したステータスを増減させるスキル_キャラ個別設定の値を倍率で加算させる
    public class UnitAbilityStatusUpMultiple : UnitAbilityBase
    {
        //増減させるステータス
        private UnitAbilityMasterData.StatusUpTarget m_targetStatus;
        //増減量
        private FFloat64 m_quantity;

		public UnitAbilityStatusUpMultiple( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            m_targetStatus = (UnitAbilityMasterData.StatusUpTarget)abilityRecord.GetParameter(0);
            m_quantity = abilityRecord.GetParameterFx(1);
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            // Multiplier from the percentage: 20 gives 1.2, -30 gives 0.7, and 0 gives 1.
            FFloat64 magnification = (m_quantity / 100)+1;

            switch (m_targetStatus)
            {
                //最大HP値を倍率増減：現在HPも合わせて増減
                case UnitAbilityMasterData.StatusUpTarget.MAX_HP:
                    {
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        // INTEGRATION multiplies max HP by the multiplier instead of adding to it.
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.HP, magnification, Scramble.Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        // The kind tests the raw percentage, not the multiplier: 1 or more is
                        // BUFF, so 0.5, a multiplier of 1.005, is DEBFF.
                        buffdata.buffKind = (m_quantity >= 1) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }
                    break;

                //直接HPを編集
                case UnitAbilityMasterData.StatusUpTarget.HP:
                    // Heals by max HP times the percent, e.g. 1000 max HP with 20 heals 200.
                    int healValue = (owner.unitHelth.GetMaxHpWithBuff(owner) * (m_quantity / 100)).IntValue;
                    // A negative percentage yields a negative value, which is passed to AddHeal as
                    // is.
                    owner.unitHelth.AddHeal(owner, controller, healValue);
                    break;

                //攻撃力を増減倍率で指定
                case UnitAbilityMasterData.StatusUpTarget.ATTACK_POWER:
                    {
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.ATTACK_POWER, magnification, Scramble.Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        buffdata.buffKind = (m_quantity >= 1) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }
                    break;

                //拠点破壊力力を増減倍率で指定
                case UnitAbilityMasterData.StatusUpTarget.BREAK_POWER:
                    {
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.BREAK_POWER, magnification, Scramble.Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        buffdata.buffKind = (m_quantity >= 1) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }
                    break;

                //攻速を増減倍率で指定
                case UnitAbilityMasterData.StatusUpTarget.ATTACK_SPEED:
                {
                    UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                    UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.ATTACK_SPEED, magnification, Scramble.Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);
                    buffdata.contents.Add(buffContent);
                    buffdata.isShowEffect = false;
                    // Like the other cases, the kind is chosen from the raw percentage.
                    buffdata.buffKind = (m_quantity >= 1) ? BuffKind.BUFF : BuffKind.DEBFF;
                    owner.unitBuff.SetBuff(buffdata);
                }
                    break;

                //移動速度を増減倍率で指定
                case UnitAbilityMasterData.StatusUpTarget.MOVE_SPEED:
                    {
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.MOVE_SPEED, magnification, Scramble.Stub.MasterDataModel.BuffCalcOperator.INTEGRATION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        buffdata.buffKind = (m_quantity >= 1) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }
                    break;

                //ユニットの再出撃までの時間を編集
                case UnitAbilityMasterData.StatusUpTarget.WAIT_TIME:
                    // Wait time and animation speed move inversely: -50 gives 0.5, so a 3000 wait
                    // becomes 1500 and the animation plays at speed 2. The speed is set rather
                    // than multiplied, replacing any earlier value.
                    owner.spawnWaitTime = (owner.spawnWaitTime * magnification).IntValue;
                    owner.spawnAnimationSpeed = 1 / magnification;
                    break;

                default: break;
            }
        }

    }
}
