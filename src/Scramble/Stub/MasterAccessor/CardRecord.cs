/*
 * Wraps a card master row together with the unit record for the card's unit, and derives card
 * classifications from both. The constructor loads the card row when master data use is on. It
 * then builds the unit record at level 1 with the card's rarity through MasterDataAccessor. Type
 * and rarity predicates compare enum values, while GetCardAttackType combines unit data and sortie
 * count in a fixed order of checks.
 */
using UnityEngine;
using Scramble.InGame;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterAccessor
{
    public class CardRecord
    {
        /// <summary>
        /// Unit record created once in the constructor at level 1. GetRaceType and
        /// GetCardAttackType read from it.
        /// </summary>
        private UnitRecord m_unit;
        private CardMasterData m_master;

        private CardRecord(int recordId)
        {
            if (InGame.InGameDebugView.UseMasterData)
            {
                m_master = CardMasterData.GetMaster(recordId);
            }

            // Must run after the card lookup, because it needs the card's unit id and rarity. The
            // unit level is fixed at 1.
            m_unit = MasterDataAccessor.GetUnitRecord(m_master.GetUnitID(), m_master.rarity_enum, 1);
        }

        public CardMasterData master { get { return m_master; } }

        public static CardRecord Create(int recordId)
        {
            return new CardRecord(recordId);
        }

        public int GetID()
        {
            return m_master.id;
        }

        public int GetCharacterID()
        {
            return m_master.GetCharacterID();
        }

        public int GetUnitID()
        {
            return m_master.id;
        }

        public string GetCardName()
        {
            return m_master.name;
        }
        
        public string GetNickName()
        {
            return m_master.sub_name;
        }

        public string GetIllustratorName()
        {
            return m_master.illustrator_name;
        }

        public string GetVoiceActorName()
        {
            return m_master.character_voice_name;
        }
        
        public int GetFlavotTextID()
        {
            return m_master.GetFlavorTextID();
        }

        public CardMasterData.eCardType GetCardType()
        {
            return m_master.card_type_enum;
        }

        public CardMasterData.eSpellCategory GetSpellCategory()
        {
            return (CardMasterData.eSpellCategory)m_master.GetRoleTextMaster().category;
        }

        public bool IsMagicCard()
        {
            return GetCardType() == CardMasterData.eCardType.MAGIC;
        }

        public bool IsServantCard()
        {
            return GetCardType() == CardMasterData.eCardType.SERVANT;
        }

        public bool IsTowerCard()
        {
            return GetCardType() == CardMasterData.eCardType.ARTIFACT;
        }

        public CardMasterData.eRarity GetRarity()
        {
            return m_master.rarity_enum;
        }

        /// <summary>
        /// True for SUPERRARE and ULTIMATERARE only. IsRarityUR narrows this to ULTIMATERARE.
        /// </summary>
        public bool IsSpecialRarity()
        {
            CardMasterData.eRarity rarity = GetRarity();
            if (rarity == CardMasterData.eRarity.SUPERRARE ||
                rarity == CardMasterData.eRarity.ULTIMATERARE)
            {
                return true;
            }
            return false;
        }

        public bool IsRarityUR()
        {
            return GetRarity() == CardMasterData.eRarity.ULTIMATERARE;
        }

        public int GetCost()
        {
            return m_master.cost;
        }

        public int GetSortiCount()
        {
            return m_master.sortie_count;
        }

        /// <summary>
        /// A sortie count above 1 means a multi-unit card, and exactly 1 means a single-unit card.
        /// A count of 0 makes both this method and IsSingleUnitCard return false.
        /// </summary>
        public bool IsSortiUnitCard()
        {
            return GetSortiCount() > 1;
        }

        public bool IsSingleUnitCard()
        {
            return GetSortiCount() == 1;
        }

        public int GetWaitTime()
        {
            return (int)m_master.standby_time;
        }

        public int GetExpTableID()
        {
            return m_master.card_exp_table_id;
        }

        public int GetLimitBreakMaxLevel(int limitBreakCount)
        {
            return m_master.GetLimitBreakMaxLevel(limitBreakCount);
        }

        public int GetBlendExp()
        {
            return m_master.composite_exp;
        }

        public int GetPrice()
        {
            return m_master.sell_price;
        }

        public UnitMasterData.eKind GetRaceType()
        {
            return m_unit.GetRaceType();
        }

        /// <summary>
        /// Any non-zero sortie_range counts as unlimited, not just the value 1.
        /// </summary>
        public bool IsSpawnAreaUnlimited()
        {
            return m_master.sortie_range != 0;
        }

        public UnitRecord GetUnitRecord()
        {
            return m_unit;
        }

        public RoleTextMasterData GetRoleTextMasterData()
        {
            return m_master.GetRoleTextMaster();
        }

        /// <summary>
        /// The checks run in order and the first match wins. Magic or magic-shot units, and units
        /// with attack type 0, are NON_ATTRIBUTE. Next, a sortie count of 2 or more gives GROUP,
        /// then single-target units give SINGLE, and everything else is RANGE. For example, a
        /// sortie-3 card whose unit is single-target still yields GROUP, because the sortie check
        /// comes first.
        /// </summary>
        public CardMasterData.eCardAttackType GetCardAttackType()
        {
            var unitRecord = GetUnitRecord();
            if( unitRecord.GetUnitType() == UnitMasterData.UnitType.MAGIC ||
                unitRecord.GetUnitType() == UnitMasterData.UnitType.MAGIC_SHOT) {
                return CardMasterData.eCardAttackType.NON_ATTRIBUTE;
            }

            if( ((int)unitRecord.GetAttackType()) == 0 ) {
                return CardMasterData.eCardAttackType.NON_ATTRIBUTE;
            }

            if (GetSortiCount() >= 2)
            {
                return CardMasterData.eCardAttackType.GROUP;
            }

            if(GetUnitRecord().GetIsSingleTarget()){
                return CardMasterData.eCardAttackType.SINGLE;
            }

            return CardMasterData.eCardAttackType.RANGE;
        }

        public bool IsLordSpellCard()
        {
            if(m_master.card_type_enum == CardMasterData.eCardType.LORD_SPELL) {
                return true;
            }
            return false;
        }
    }
}
