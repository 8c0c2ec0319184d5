/*
 * Decides how much an attacker wants a given target. GetPriority first rules out targets the
 * attacker cannot reach: dead, airborne, swimming, in the river or on the ground. It then returns
 * the configured priority for the target's unit type. A result of 0 means either unreachable or a
 * type set to 0, and the caller cannot tell these apart.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Unity.IL2CPP.CompilerServices;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model
{
	public class AttackTargetSelect
	{
		private int m_servantPriority;
		private int m_fortPriority;
		private int m_campPriority;
		private int m_towerPriority;
		private bool m_isAttackGround;
		private bool m_isAttackSky;
        private bool m_isAttackInRiver;
        private bool m_isAttackSwim;
		
		public AttackTargetSelect( int servantPriority, int fortPriority, int campPriority, int towerPriority, bool isAttackGround, bool isAttackSky, bool isAttackInRiver, bool isAttackSwim)
		{
			m_servantPriority = servantPriority;
			m_fortPriority = fortPriority;
			m_campPriority = campPriority;
			m_towerPriority = towerPriority;
			m_isAttackGround = isAttackGround;
			m_isAttackSky = isAttackSky;
            m_isAttackInRiver = isAttackInRiver;
            m_isAttackSwim = isAttackSwim;
		}

        public int GetPriority(Unit target, bool isSwimOnly = false)
		{
			if (target.unitHelth.isDead)
			{
				return 0;
			}

            // 飛んでるユニットかどうかの判定
            bool isMoveSky = false;
            // A sky mover that is swimming does not count as airborne, but a unit in UnitStateJump
            // counts as airborne whatever its flags.
            if (target.unitBody.isMoveSky && !target.unitBody.isSwiming)
            {
                // 空を飛んでいる
                isMoveSky = true;
            }
            else if (target.currentState is UnitStateJump)
            {
                // ゾンビなどは地面からジャンプしている間（川を渡る時など）は、空でのみ攻撃を受ける
                isMoveSky = true;
            }

            if( isMoveSky )
            {
   				// isSwimOnly only filters out airborne targets here.
   				if( !m_isAttackSky || isSwimOnly ) 
				{
					return 0;
				}
			}

            // 潜水中のユニットは潜水状態の時はスルー
            if (target.unitBody.isSwiming && !m_isAttackSwim)
            {
                return 0;
            }

            if (target.unitBody.isInRiver)
            {
                if (!target.unitBody.isSwiming && !m_isAttackInRiver)
                {
                    return 0;
                }
            }
           
			else if( !m_isAttackGround && !isMoveSky && !target.unitBody.isMoveSky )
			{
				return 0;
			}

			switch (target.unitCreateInfo.unitType)
			{
			case UnitMasterData.UnitType.SERVANT:
				return m_servantPriority;
			case UnitMasterData.UnitType.FORT:
				return m_fortPriority;
			case UnitMasterData.UnitType.CAMP:
            // CAMP_WALL shares the camp priority, and any type not listed scores 0.
            case UnitMasterData.UnitType.CAMP_WALL:
				return m_campPriority;
			case UnitMasterData.UnitType.TOWER:
				return m_towerPriority;
			default:
				return 0;
			}
		}

		public bool isAttackCamp()
		{
			// A nonzero priority is treated as meaning camps are attacked at all.
			return m_campPriority != 0;
		}

		public bool isAttackServat()
		{
			return m_servantPriority != 0;
		}
	}
}
