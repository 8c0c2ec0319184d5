/*
 * Teleports every SERVANT on the owner's side to the owner, in rings around it, at a cost in HP.
 * SolveAbility does all the work on its first eligible call and then sets m_isEnd, so later calls
 * return at once. Each moved servant has its river flags cleared and a share of its HP pooled as
 * damage. Rival missiles aimed at the servant are destroyed, and other rivals aiming at it are
 * flagged.
 */
using System.Collections.Generic;
using PRIVAVO.Unity.FixedPoint;
using PRIVAVO.Unity;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model.Ability
{
	public class UnitAbilityWarp : UnitAbilityBase
	{
		/// <summary>
		/// Share of current HP taken on warp; parameter 0 is a percentage, so 25 gives 0.25.
		/// </summary>
		private FFloat32 m_downHpRate;
		private FFloat32 m_range;
		private bool m_isEnd;

		public UnitAbilityWarp(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			m_downHpRate = abilityRecord.GetParameterFx( 0 ) / 100;
			m_range = abilityRecord.GetParameterFx( 1 ) / 4;
			m_isEnd = false;
		}

		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// 昔いた召喚の能力は発動しない
			if (owner.unitCreateInfo.isPrev)
			{
				return;
			}

			if( m_isEnd )
			{
				return;
			}
			List<Unit> units = controller.board.GetUnits( owner.unitCreateInfo.ownerType );
			int i = 0;
			foreach( Unit unit in units )
			{
				if( unit.unitCreateInfo.unitType != UnitMasterData.UnitType.SERVANT )
					continue;

				controller.viewManager.CreateWarpInEffect( unit.unitBody.position, unit.unitViewInfo.size );
				// i counts only servants that are actually moved, so the first one lands exactly
				// on the owner and the rest fill the rings from GetOffset.
				unit.unitBody.position = owner.unitBody.position + GetOffset( i );
				unit.currentState = UnitStateChanger.GetState( unit, controller, typeof(UnitStateIdle) );
				if( unit.master.CanPrefabOffsetY() )
				{
					unit.unitBody.viewPositionY = unit.master.GetPrefabImageOffsetY();
				}
				else
				{
					unit.unitBody.viewPositionY = FFloat32.kZero;
				}
				// All three river flags are cleared together, so the unit is treated as out of the
				// water at its new spot.
				unit.unitBody.isDived = false;
				unit.unitBody.isSwiming = false; 
				unit.unitBody.isInRiver = false;
				i++;
				controller.viewManager.CreateWarpInEffect( unit.unitBody.position, unit.unitViewInfo.size );
		
				// Uses HP before this damage, so hp 800 at rate 0.25 pools 200 after rounding. The
				// owner is recorded as the attacker, and the damage is queued in the pool rather
				// than applied here.
				FFloat32 damage = unit.unitHelth.hp * m_downHpRate;
				DamageData damageData = new DamageData( damage.Round(), controller.time.boardTime.milliSec, null, controller.time.boardTime.milliSec, owner);
				unit.unitHelth.damagePool.AddDamage(damageData);

				List<Unit> rivalUnits = controller.board.GetUnits( unit.unitCreateInfo.rivalTeam );

				foreach( Unit rUnit in rivalUnits )
				{
					// Rivals are matched to the moved unit by createId. A missile has its damage
					// cancelled as well as being destroyed.
					if( rUnit.unitAttack.targetUnit != null && rUnit.unitAttack.targetUnit.unitCreateInfo.createId == unit.unitCreateInfo.createId )
					{
						if( rUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.SHOT || rUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.SIDE_SHOT )
						{
							var missile = rUnit as MissileUnit;

							if( missile != null )
							{
								var killDamage = new DamageData( 99999, 0, null, 0, null );
								missile.unitHelth.AddDamage( missile, controller, killDamage );
								missile.isDamageCancel = true;
							}
						}
						else 
						{
							rUnit.unitAttack.isTargetWarp = true;
						}
					}
				}
			}
			if( owner.unitSound.isEndSpawnVoice )
			{
				Utility.PlayVoice( owner.unitSound.abilityVoice );
			}
			Utility.PlaySE( owner.unitSound.abilitySe );
			m_isEnd = true;
		}

		private F32Vector2 GetOffset( int index )
		{
			// Index 0 is the owner's own spot. After that, each ring holds 8 slots in the order
			// -y, +x, +y, -x and then the four diagonals, stepped 1/4 per ring. For example, index
			// 1 gives (0, -1/4), index 5 gives (1/4, -1/4), and index 9 starts ring 2 at (0,
			// -1/2).
			FFloat32 offset = new FFloat32( 1 ) / 4;
			FFloat32 offsetX = new FFloat32();
			FFloat32 offsetY = new FFloat32();
			if( index == 0 )
			{
				return F32Vector2.kZero;
			}
			// For example, index 10 becomes 9, giving ring count 2 and slot 1, which is half a unit
			// to the right.
			index--;
			int count = index / 8 + 1; 
			index %= 8;
			switch( index )
			{
			case 0:
				offsetX = FFloat32.kZero;
				offsetY = -offset;
				break;
			case 1:
				offsetX = offset;
				offsetY = FFloat32.kZero;
				break;
			case 2:
				offsetX = FFloat32.kZero;
				offsetY = offset;
				break;
			case 3:
				offsetX = -offset;
				offsetY = FFloat32.kZero;
				break;
			case 4:
				offsetX = offset;
				offsetY = -offset;
				break;
			case 5:
				offsetX = offset;
				offsetY = offset;
				break;
			case 6:
				offsetX = -offset;
				offsetY = offset;
				break;
			case 7:
				offsetX = -offset;
				offsetY = -offset;
				break;
			}
			offsetX *= count;
			offsetY *= count;
			return new F32Vector2( offsetX, offsetY );
		}
	}
}
