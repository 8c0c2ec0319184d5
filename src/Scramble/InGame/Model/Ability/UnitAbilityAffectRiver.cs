/*
 * Checks whether any of the owner's attack range shapes overlaps the board's river and, if one
 * does, asks the spawner for one unit on the owner's side whose ID is parameter 0. The constructor
 * also tells the owner's attack not to hit the same target again.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;



namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityAffectRiver : UnitAbilityBase
    {
        private UnitRecord m_spawnUnitRecord;
        private int m_spawnUnitId;



        public UnitAbilityAffectRiver(AbilityRecord abilityRecord, Unit owner)
            : base(abilityRecord)
        {
            m_spawnUnitId = abilityRecord.GetParameterFx(0).IntValue;
            m_spawnUnitRecord = UnitRecord.Create(m_spawnUnitId, owner.rarity, owner.unitCreateInfo.nowlevel);
            owner.unitAttack.SetNotAttackSameTarget(true);
        }

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            AttackRangeRecord unitAttackRangeRecord = owner.unitAttack.attackRange;

            // Each index of the attack range list yields its own collision shape. The first shape
            // that touches the river triggers the spawn and ends the loop, so each solve makes at
            // most one request, carrying the owner's level, card ID and attacked unit with no mana
            // reduction or voice.
            for (int index = 0; index < unitAttackRangeRecord.GetAttackRangeList().Count; index++)
            {

                if (controller.board.river.IsHit(UnitAttackBase.CreateRangeCollision(owner, unitAttackRangeRecord, index)))
                {
                    UnitArgBase unitArg = new UnitArgBase();
                    unitArg.nowLevel = owner.unitCreateInfo.nowlevel;
                    unitArg.SetCardID(owner.unitCreateInfo.cardRecord.GetID());
                    unitArg.reductionMana = new FFloat32();
                    unitArg.isPlaySpawnVoice = false;


                    unitArg.attackedUnitCreateId = owner.unitAttack.attackedUnitCreateId;

                    var spawnRequest = new UnitSpawnRequest(
                            F32Vector3.kZero,
                            m_spawnUnitId,
                            owner.unitCreateInfo.ownerType,
                            unitArg
                    );

                    controller.spawner.RequestSpawn(spawnRequest);

                    break;
                }
            }
           
        }
    }
}
