/*
 * Runs a continuous laser attack for a unit. The constructor resets the shared attack counters,
 * starts a looping attack sound and reads the move cooldown used after the attack. Each tick
 * advances the wait, cooldown and continuation counters and keeps the unit facing a locked target.
 * It then either fires once the wait passes waitBeforeAttack or ends the attack on cancel, stun or
 * target warp. Ending stops the sound and sets the move cooldown, and EndState also stops the
 * sound.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Scramble.Game.Master;
using Scramble.Stub.MasterDataModel;
using Unity.IL2CPP;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitStateLaserAttack : UnitStateBase
	{
		private int m_afterAttackMoveCoolTime;

		private int m_waitCount;
		private bool m_isWaitAfterAttack;
		private bool m_isEndAttack;

		private int m_continuityTime;

		private Norberex.BaseSystem.Sound.SoundResource m_attackSe;

		public UnitStateLaserAttack(Unit owner, InGameController controller) : base(owner, controller)
		{
			owner.unitAttack.attackTimeCount = owner.unitAttack.attackTime;
			m_isEndAttack = false;
			owner.unitAttack.continuationTime = 0;
			m_waitCount = 0;
			m_isWaitAfterAttack = false;
			owner.unitAttack.spawnUnitId = 0;

			m_attackSe = Scramble.Lib.Sound.SoundPool.instance.GetResource( owner.unitSound.attackSe , "se", "singleassets" );
			m_attackSe.isLoop = true;
			Norberex.BaseSystem.Sound.SoundSystem.instance.Play( m_attackSe );

			m_afterAttackMoveCoolTime = ConstantMasterData.GetInt("ingame_laser_move_cool_time");
		}

		public override void ProcUnit(Unit owner, InGameController controller)
		{	
			var attackSpeed = owner.unitAttack.GetAttackSpeed(owner);
			// All three counters move by the same amount per tick. For example, attack speed 1.5
			// adds 90 to the wait and continuation counters and takes 90 off attackTimeCount.
			int attackCount = (60 * attackSpeed).IntValue;
			
			m_waitCount += attackCount;
			owner.unitAttack.attackTimeCount -= attackCount;
			owner.unitAttack.continuationTime += attackCount;

			if(owner.unitAttack.IsLockOn(owner, controller) && owner.unitAttack.rotateFace) 
			{
				var direction = owner.unitAttack.targetUnit.unitBody.position - owner.unitBody.position;
				owner.unitMove.direction = direction;
			}

			// With the integrated attack-speed buff at zero or below, the unit drops its lock and
			// is switched straight to idle. This return skips the cancel handling below, so the
			// cooldown flag and move cooldown are not set on this path.
			if(owner.unitBuff.GetBuffQuantity(BuffTargetStatus.ATTACK_SPEED, BuffCalcOperator.INTEGRATION) <= 0 ) 
			{
				owner.unitAttack.continuationTime = 0;
				owner.unitAttack.UnLock();
				owner.currentState = UnitStateChanger.GetState(owner,controller,typeof(UnitStateIdle));
				return;
			}

			// After a shot, once the cooldown counter runs out, one attackTime period is moved
			// from the wait count back into the cooldown counter. The overshoot carries into the
			// next period: with attackTime 120 and a count of -10, the counter becomes 110.
			if (m_isWaitAfterAttack && owner.unitAttack.attackTimeCount <= 0)
			{
				m_isWaitAfterAttack = false;
				m_waitCount -= owner.unitAttack.attackTime;
				owner.unitAttack.attackTimeCount += owner.unitAttack.attackTime;
			}

			// Once the attack has lasted continuationMinTime, a target outside the attack area
			// loses the lock. The attack is not ended by this step alone.
			if(owner.unitAttack.continuationTime >= owner.unitAttack.continuationMinTime && !owner.unitAttack.IsTargetAttackArea(owner, owner.unitAttack.targetUnit, controller))
			{ 
				owner.unitAttack.UnLock();

			}

			// The cancel result overwrites the end flag every tick; the stun and warp checks after
			// it can only force the flag to true.
			m_isEndAttack = owner.unitAttack.IsCancelAttack(owner, controller);//キャンセル条件がもしあった場合にそれを満たしているかの取得
			
			if(owner.unitBuff.IsStan()) // スタン時はキャンセルする。
			{
				owner.unitAttack.UnLock();
				m_isEndAttack = true;
			}

			if(owner.unitAttack.isTargetWarp)
			{
				//? ターゲットがワープした場合は攻撃をキャンセルさせる。
				m_isEndAttack = true;
				owner.unitAttack.isTargetWarp = false;
			}

			if(m_isEndAttack)
			{
				owner.unitAttack.continuationTime = 0;
				// Cool time is flagged only while the cooldown counter is still positive when the
				// attack ends.
				if(owner.unitAttack.attackTimeCount > 0)
				{
					//そうでない場合はクールタイム待ち
					owner.unitAttack.isCoolTime = true;
				}

				Norberex.BaseSystem.Sound.SoundSystem.instance.Stop( m_attackSe );
				owner.unitMove.moveCoolTimeCount = m_afterAttackMoveCoolTime;


				return;
			}

			F32Vector3 vector =  owner.unitAttack.GetTargetPosition(owner, owner.unitAttack.targetUnit);

			owner.unitViewInfo.view.SetLineEffectPosition((Vector3)vector);
			// Fires at most once per period. m_isWaitAfterAttack blocks further shots until the
			// cooldown block above clears it.
			if(!m_isWaitAfterAttack)
			{
				if(m_waitCount < owner.unitAttack.waitBeforeAttack){
					return;
				}
				//ここから攻撃
				owner.unitAttack.Attack(owner, controller);

				owner.abilityManager.SolveMatchAbility(UnitAbilityMasterData.AbilityTimming.ATTACK, owner, controller);
				owner.unitBuff.DeleteAssaultBuff( owner , controller );

				m_isWaitAfterAttack = true;
			}

			return;
		}

		public override bool IsChangeNext()
		{
			return m_isEndAttack;
		}

		public override void EndState()
		{
			Norberex.BaseSystem.Sound.SoundSystem.instance.Stop( m_attackSe );
		}
	}
}
