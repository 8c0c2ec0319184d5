/*
 * Chooses the attack behaviour class for a unit from its record's attack kind and target pattern.
 * For kinds that check the pattern, SINGLE selects the single-target variant. Any other pattern
 * selects an area variant whose aerial flag is true only for AREA. Kinds without a pattern check
 * map to one class each, and a kind not listed returns null, which callers must handle.
 */
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model
{
    public class UnitAttackFactory
    {
        /// <summary>
        /// Holds no state; building goes through the static CreateUnitAttack.
        /// </summary>
        public UnitAttackFactory()
        {
        }

        /// <summary>
        /// Takes owner before unitArg, while every constructor it calls takes unitArg before owner.
        /// </summary>
        public static UnitAttackBase CreateUnitAttack(UnitRecord unitRecord, Unit owner, UnitArgBase unitArg)
        {
            UnitMasterData.AttackKind attackType = unitRecord.GetAttackType();
            UnitMasterData.UnitAttackTargetPuttern targetPuttern = unitRecord.GetUnitAttackTargetPuttern();
            switch (attackType)
            {
                case UnitMasterData.AttackKind.DIRECT:
                    if(targetPuttern == UnitMasterData.UnitAttackTargetPuttern.SINGLE)
                    {
                        return new UnitAttackSingle(unitRecord, unitArg, owner);
                    }
                    else
                    {
                        // Example: a DIRECT record whose pattern is neither SINGLE nor AREA still
                        // gets UnitAttackRange, with useAerial false.
                        bool useAerial = (targetPuttern == UnitMasterData.UnitAttackTargetPuttern.AREA);
                        return new UnitAttackRange(unitRecord, unitArg, owner,useAerial);
                    }
                case UnitMasterData.AttackKind.SPAWN_SHOT:
                    if (targetPuttern == UnitMasterData.UnitAttackTargetPuttern.SINGLE)
                    {
                        // SPAWN_SHOT and DISTANCE_CREATE with SINGLE both reuse UnitAttackSingle,
                        // which spawns its projectile only when the record's spawn unit id is
                        // non-zero.
                        return new UnitAttackSingle(unitRecord, unitArg, owner);
                    }
                    else
                    {
                        bool useAerial = (targetPuttern == UnitMasterData.UnitAttackTargetPuttern.AREA);
                        return new UnitAttackCreateUnit(unitRecord, unitArg, owner, useAerial);
                    }
                case UnitMasterData.AttackKind.SHOT:
                    return new UnitAttackMissile(unitRecord, unitArg, owner);

                case UnitMasterData.AttackKind.BUFF:
                    if (targetPuttern == UnitMasterData.UnitAttackTargetPuttern.SINGLE)
                    {
                        return new UnitAttackBuffSingle(unitRecord, unitArg, owner);
                    }
                    else
                    {
                        // Any BUFF pattern other than SINGLE gets the range buff.
                        return new UnitAttackBuffRange(unitRecord, unitArg, owner);
                    }

                case UnitMasterData.AttackKind.CAMP:
                    return new UnitAttackCamp(unitRecord, unitArg, owner);

                case UnitMasterData.AttackKind.CREATE_SOON_BUFF:
                    return new UnitAttackCreateSoonBuff(unitRecord, unitArg, owner);

                case UnitMasterData.AttackKind.MAGIC_RANGE:
                    return new UnitAttackMagicRange(unitRecord, unitArg, owner);

                case UnitMasterData.AttackKind.DISTANCE_CREATE:
                    if (targetPuttern == UnitMasterData.UnitAttackTargetPuttern.SINGLE)
                    {
                        return new UnitAttackSingle(unitRecord, unitArg, owner);
                    }
                    else
                    {
                        bool useAerial = (targetPuttern == UnitMasterData.UnitAttackTargetPuttern.AREA);
                        return new UnitAttackDistanceCreate(unitRecord, unitArg, owner, useAerial);
                    }

                case UnitMasterData.AttackKind.NONE:
                    return new UnitAttackNone(unitRecord, unitArg, owner);

                default:
                    return null;

            }
        }

    }
}
