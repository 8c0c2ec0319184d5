/*
 * Wraps an ability master entry together with a level and the owning unit's rarity.
 * Level-dependent parameters are resolved through the master's GetParam. Create loads the master
 * only while InGameDebugView.UseMasterData is true. Otherwise m_master stays null, IsReady reports
 * false, and the getters that read m_master cannot be used. The TestCreate overloads build a
 * master in memory. The second copies an existing record and replaces only the timing, type or
 * parameters it is given.
 */
using UnityEngine;
using Scramble.Game.Master;
using Scramble.Stub.MasterDataModel;
using Scramble.InGame;
using Debug = UnityEngine.Debug;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.Stub.MasterAccessor
{
	/// <summary>
	/// アビリティ情報
	/// </summary>
	public class AbilityRecord
	{
		/// <summary>
		/// Source of every getter except GetOwnerRarity and GetLevel.
		/// </summary>
		private AbilityMasterData		m_master = null;
        
        /// <summary>
        /// Level passed to GetParam when reading parameters.
        /// </summary>
        private int					m_level = 0;

		// ユニットの誕生レア度（星の個数）
		private CardMasterData.eRarity m_ownerRarity;


        private AbilityRecord(int abilityId, int level, CardMasterData.eRarity unitRarity)
		{
			// No fallback master is loaded when this is false.
			if (InGameDebugView.UseMasterData) {
				m_master = AbilityMasterData.GetMaster(abilityId);
			} 
			m_level = level;
			m_ownerRarity = unitRarity;
		}

        /// <summary>
        /// Used only by TestCreate, which fills the fields through object initializers or
        /// assignment.
        /// </summary>
        AbilityRecord()
        {

        }

        /// <summary>
        /// テスト用アビリティを作成
        /// </summary>
		public static AbilityRecord TestCreate(
            UnitAbilityMasterData.AbilityTimming timming,
            UnitAbilityMasterData.AbilityType type,
            int param1 = 0, int param2 = 0, int param3 = 0, int param4 = 0, int param5 = 0,
            int param6 = 0, int param7 = 0, int param8 = 0, int param9 = 0
        )
        {
			// Each parameN is passed as both base and max value with calc type 0. The level-1
			// record therefore gets the given value at any level of the master's curve.
			return new AbilityRecord() {
				m_master = new AbilityMasterData(0, "テストアビリティ", "テストフレーバー", false, 0, UnitAbilityMasterData.AbilityReferenceLevelMode.ABILITY_LEVEL, 1, timming, type, param1, param1, 0, param2, param2, 0, param3, param3, 0, param4, param4, 0, param5, param5, 0, param6, param6, 0, param7, param7, 0, param8, param8, 0, param9, param9, 0 ),
				m_level = 1,
				m_ownerRarity = CardMasterData.eRarity.NORMAL
			};
        }
        public static AbilityRecord TestCreate(
            AbilityRecord from,
            UnitAbilityMasterData.AbilityTimming? timming = null,
            UnitAbilityMasterData.AbilityType? type = null,
            float? p1 = null, float? p2 = null, float? p3 = null,
            float? p4 = null, float? p5 = null, float? p6 = null,
            float? p7 = null, float? p8 = null, float? p9 = null
        )
        {
            var record = new AbilityRecord();
            // Copies the master's nine base/max/calc-type triples. For each index, a given value
            // replaces both base and max, and the calc type is always kept, so from and its master
            // must not be null.
            record.m_master = new AbilityMasterData(
                from.m_master.m_id,
                from.m_master.m_abilityName,
                from.m_master.m_flavorText,
                from.m_master.m_showOutGame,
                from.m_master.m_category,
                from.m_master.m_refLevelMode,
                from.m_master.m_limitLevel,
                timming.HasValue ? timming.Value : from.m_master.m_timming,
                type.HasValue ? type.Value : from.m_master.m_type,
                p1.HasValue ? (float)p1 : from.m_master.m_baseParams[0].FloatValue, p1.HasValue ? (float)p1 : from.m_master.m_maxParams[0].FloatValue, (int)from.m_master.m_calcTypes[0],
                p2.HasValue ? (float)p2 : from.m_master.m_baseParams[1].FloatValue, p2.HasValue ? (float)p2 : from.m_master.m_maxParams[1].FloatValue, (int)from.m_master.m_calcTypes[1],
                p3.HasValue ? (float)p3 : from.m_master.m_baseParams[2].FloatValue, p3.HasValue ? (float)p3 : from.m_master.m_maxParams[2].FloatValue, (int)from.m_master.m_calcTypes[2],
                p4.HasValue ? (float)p4 : from.m_master.m_baseParams[3].FloatValue, p4.HasValue ? (float)p4 : from.m_master.m_maxParams[3].FloatValue, (int)from.m_master.m_calcTypes[3],
                p5.HasValue ? (float)p5 : from.m_master.m_baseParams[4].FloatValue, p5.HasValue ? (float)p5 : from.m_master.m_maxParams[4].FloatValue, (int)from.m_master.m_calcTypes[4],
                p6.HasValue ? (float)p6 : from.m_master.m_baseParams[5].FloatValue, p6.HasValue ? (float)p6 : from.m_master.m_maxParams[5].FloatValue, (int)from.m_master.m_calcTypes[5],
                p7.HasValue ? (float)p7 : from.m_master.m_baseParams[6].FloatValue, p7.HasValue ? (float)p7 : from.m_master.m_maxParams[6].FloatValue, (int)from.m_master.m_calcTypes[6],
                p8.HasValue ? (float)p8 : from.m_master.m_baseParams[7].FloatValue, p8.HasValue ? (float)p8 : from.m_master.m_maxParams[7].FloatValue, (int)from.m_master.m_calcTypes[7],
                p9.HasValue ? (float)p9 : from.m_master.m_baseParams[8].FloatValue, p9.HasValue ? (float)p9 : from.m_master.m_maxParams[8].FloatValue, (int)from.m_master.m_calcTypes[8]
                );
            // Level and rarity are copied, so parameter lookups use the same level as the source
            // record.
            record.m_level = from.m_level;
            record.m_ownerRarity = from.m_ownerRarity;
            return record;
        }


        private bool IsReady()
		{
			// False when the constructor skipped the master lookup.
			return (m_master != null);
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <param name="abilityId">アビリティID.</param>
		/// <param name="level">アビリティレベル.</param>
		/// <param name="unitRarity">ユニットの誕生レア度.</param>
		/// <returns>アビリティ情報.</returns>
		public static AbilityRecord Create(int abilityId, int level, CardMasterData.eRarity unitRarity)
		{
			return new AbilityRecord(abilityId, level, unitRarity);
		}

		public int GetID()
		{
			return m_master.m_id;
		}
		public string GetAbilityName()
		{
			return m_master.m_abilityName;
		}
		public string GetFlavorText()
		{
			return m_master.m_flavorText;
		}

		public bool IsShowOutGame()
		{
			return m_master.m_showOutGame;
		}

		public int GetCategory()
		{
			return m_master.m_category;
		}

		public UnitAbilityMasterData.AbilityReferenceLevelMode GetLevelReferenceMode()
		{
			return m_master.m_refLevelMode;
		}

		public int GetLevelLimit()
		{
			return m_master.m_limitLevel;
		}

		public UnitAbilityMasterData.AbilityTimming GetRequirementKind()
		{
			return m_master.m_timming;
		}

		public UnitAbilityMasterData.AbilityType GetAbilityType()
		{
			return m_master.m_type;
		}

		public bool IsSpawnUnit()
		{
			// Only these three types count as spawning.
			switch (m_master.m_type)
			{
				case UnitAbilityMasterData.AbilityType.SPAWN_UNIT_ONCE:
				case UnitAbilityMasterData.AbilityType.SPAWN_UNIT_INTERVAL:
				case UnitAbilityMasterData.AbilityType.SPAWN_UNIT_RUSH:
					return true;
			}
			return false;
		}

		public int SpawnUnitId()
		{
			if (IsSpawnUnit())
			{
				// For spawning types, parameter 0 holds the unit id. The float is truncated to
				// int, so 12.0 gives 12.
				return (int)GetParameter(0);
			}
			// Non-spawning abilities report 0.
			return 0;
		}


		public float GetParameter(int index)
		{
			// Indexes at or past PARAM_NUM return 0 instead of reading the master.
			if (index >= AbilityMasterData.PARAM_NUM)
			{
				return 0.0f;
			}
			// Resolved for this record's level through the master.
			return m_master.GetParam(index, m_level).FloatValue;
		}

		public FFloat64 GetParameterFx(int index)
		{
			if (index >= AbilityMasterData.PARAM_NUM)
			{
				// Same bound as GetParameter, returning fixed-point zero.
				return FFloat64.kZero;
			}
			return m_master.GetParam(index, m_level);
		}

		public CardMasterData.eRarity GetOwnerRarity()
		{
			return m_ownerRarity;
		}

		public int GetLevel()
		{
			return m_level;
		}
	}
}
