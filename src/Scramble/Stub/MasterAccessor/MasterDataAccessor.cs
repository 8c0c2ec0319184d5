/*
 * Static entry point that hands out the record wrappers in this namespace. Each method forwards
 * its arguments to the matching record's Create, so every call builds a new wrapper and repeats
 * the master lookup; nothing is cached. The public constructor does nothing, since no member uses
 * instance state.
 */
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Stub.MasterAccessor
{
    public class MasterDataAccessor
    {
        public MasterDataAccessor()
        {

        }

        public static BgSoundSetRecord GetBgSoundSetRecord(int id)
        {
            return BgSoundSetRecord.Create(id);
        }

        public static EnemiesRecord GetEnemiesRecord(int id)
        {
            return EnemiesRecord.Create(id);
        }

        public static BattleFieldRecord GetBattleFieldRecord(int id)
        {
            return BattleFieldRecord.Create(id);
        }

        public static WavesRecord GetWaveRecord(int id)
        {
            return WavesRecord.Create(id);
        }

        /// <summary>
        /// btlMode is passed through unchanged. QuestDetailsRecord uses it to choose among the
        /// main, sub and event quest tables.
        /// </summary>
        public static QuestDetailsRecord GetQuestDetailRecord(int id, string btlMode)
        {
            return QuestDetailsRecord.Create(id, btlMode);
        }
        
        /// <summary>
        /// The ability and unit records take a level and a rarity in addition to the id. CardRecord
        /// calls GetUnitRecord with level 1.
        /// </summary>
        public static AbilityRecord GetAbilityRecord(int abilityId, int unitLevel, Game.Master.CardMasterData.eRarity unitRarity)
        {
            return AbilityRecord.Create(abilityId, unitLevel, unitRarity);
        }
        
        public static UnitRecord GetUnitRecord(int unitId, Game.Master.CardMasterData.eRarity rarity, int unitLevel)
        {
            return UnitRecord.Create(unitId, rarity, unitLevel);
        }

        public static BuffRecord GetBuffRecord(int buffId, int level)
        {
            return BuffRecord.Create(buffId, level);
        }

        public static AttackRangeRecord GetAttackRangeRecord(int recordId)
        {
            return AttackRangeRecord.Create(recordId);
        }

        public static RangeRecord GetRangeRecord(int recordId)
        {
            return RangeRecord.Create(recordId);
        }

        public static CardRecord GetCardRecord(int cardId)
        {
            return CardRecord.Create(cardId);
        }
    }
}
