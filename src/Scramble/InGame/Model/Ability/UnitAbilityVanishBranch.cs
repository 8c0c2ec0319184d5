/*
 * Kills the owner's alter-ego branches. Each SolveAbility call looks up the owner's
 * SPAWN_ALTER_EGO ability and damages every unit in its branchUnits list.
 */
using PRIVAVO.Unity;
using System.Linq;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Norberex.BaseSystem.Sound;


namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 分身を消す能力
	/// </summary>
	public class UnitAbilityVanishBranch : UnitAbilityBase
	{
		public UnitAbilityVanishBranch(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
		}

		public override void SolveAbility(Unit owner, InGameController controller)
		{
		    // Nothing happens when no such ability exists or it is not a UnitAbilityCreateBranch.
		    // No flag stops a later call from damaging the list again.
		    UnitAbilityCreateBranch ownerAbility = owner.abilityManager.m_abilitys.FirstOrDefault(f => f.abilityType == UnitAbilityMasterData.AbilityType.SPAWN_ALTER_EGO) as UnitAbilityCreateBranch;

		    if( ownerAbility != null )
		    {
				// 分身を死亡させる
				foreach (var unit in ownerAbility.branchUnits)
				{
					unit.unitHelth.AddDamage(unit, controller, new DamageData(99999, 0, null, 0, null));
				}
		    }
		}

	}
}
