/*
 * Changes one owner stat, picked by parameter 0, by the flat amount in parameter 1. Max HP, attack
 * power and break power change through a hidden additive buff lasting 10000000. HP is healed
 * directly, and the respawn wait time is rewritten along with a matching animation speed. Each
 * solve builds and sets a new buff object; stats without a case are left unchanged.
 */
using PRIVAVO.Unity.FixedPoint;
using Norberex.BaseSystem.Sound;
using ExitGames.Client.Photon;
using Scramble.Game.Master;

namespace Scramble.InGame.Model.Ability
{
    //設定したステータスを増減させるスキル_キャラ個別設定の値を直接増減させる
    public class UnitAbilityStatusUpAdd : UnitAbilityBase
    {
        //増減させるステータス
        private UnitAbilityMasterData.StatusUpTarget m_targetStatus;
        //増減量
        private FFloat64 m_quantity;

		public UnitAbilityStatusUpAdd( Stub.MasterAccessor.AbilityRecord abilityRecord , Unit owner ) : base( abilityRecord )
        {
            // Parameter 0 is read as a raw value and cast to the target stat.
            m_targetStatus = (UnitAbilityMasterData.StatusUpTarget)abilityRecord.GetParameter(0);
            m_quantity = abilityRecord.GetParameterFx(1);
        }

        public override void SolveAbility(Unit owner, Controller.InGameController controller)
        {
            switch (m_targetStatus)
            {
                //最大HP値を増減：回復も可
                case UnitAbilityMasterData.StatusUpTarget.MAX_HP:
                    {
                        // ADDITION adds the amount itself, not a percentage, to the stat.
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.HP, m_quantity, Scramble.Stub.MasterDataModel.BuffCalcOperator.ADDITION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        // Zero counts as a buff; only negative amounts are debuffs.
                        buffdata.buffKind = (m_quantity >= 0) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }

                    break;

                //直接HPを編集
                case UnitAbilityMasterData.StatusUpTarget.HP:
                    // Heals by the amount's IntValue; a negative amount is passed through
                    // unchanged.
                    owner.unitHelth.AddHeal(owner, controller, m_quantity.IntValue);
                    break;

                //攻撃力を増減値で指定
                case UnitAbilityMasterData.StatusUpTarget.ATTACK_POWER:
                    {
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.ATTACK_POWER, m_quantity, Scramble.Stub.MasterDataModel.BuffCalcOperator.ADDITION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        buffdata.buffKind = (m_quantity >= 0) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }
                    break;

                //拠点破壊力を増減値で指定
                case UnitAbilityMasterData.StatusUpTarget.BREAK_POWER:
                    {
                        UnitBuff.BuffData buffdata = new UnitBuff.BuffData(0, 10000000, owner.unitCreateInfo.ownerType);
                        UnitBuff.BuffContentData buffContent = new UnitBuff.BuffContentData(Scramble.Stub.MasterDataModel.BuffTargetStatus.BREAK_POWER, m_quantity, Scramble.Stub.MasterDataModel.BuffCalcOperator.ADDITION);
                        buffdata.contents.Add(buffContent);
                        buffdata.isShowEffect = false;
                        buffdata.buffKind = (m_quantity >= 0) ? BuffKind.BUFF : BuffKind.DEBFF;
                        owner.unitBuff.SetBuff(buffdata);
                    }
                    break;

                //ユニットの再出撃までの時間を変更
                case UnitAbilityMasterData.StatusUpTarget.WAIT_TIME:
                    {
                        int nowWaitTime = owner.spawnWaitTime;
                        // The new wait is the old one plus the amount, and the animation speed is
                        // old over new: 3000 with -1000 becomes 2000 at speed 1.5.
                        FFloat64 newWaitTime = new FFloat64(nowWaitTime + m_quantity.IntValue);
                        owner.spawnAnimationSpeed = nowWaitTime / newWaitTime;
                        owner.spawnWaitTime = newWaitTime.IntValue;
                    }
                    break;

                default: break;
            }
        }
    }
}
