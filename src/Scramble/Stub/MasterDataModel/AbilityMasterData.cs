using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;

namespace Scramble.Stub.MasterDataModel
{
	/// <summary>
	/// Ability parameters read from UnitAbilityMasterData. Each of the nine parameters has a value
	/// at level 1 and at m_limitLevel; GetParam goes between them by level, linearly or
	/// geometrically as the parameter's calc type says.
	/// </summary>
	public class AbilityMasterData
	{
		public const int PARAM_NUM = 9;

		public int m_id;
		public string m_abilityName;
		public string m_flavorText;
		public bool m_showOutGame;
		public int m_category;
		public UnitAbilityMasterData.AbilityReferenceLevelMode m_refLevelMode;
		public int m_limitLevel;
		public UnitAbilityMasterData.AbilityTimming m_timming;
		public UnitAbilityMasterData.AbilityType m_type;
		public FFloat64[] m_baseParams = new FFloat64[PARAM_NUM];
		public FFloat64[] m_maxParams = new FFloat64[PARAM_NUM];
		public UnitAbilityMasterData.ParameterCalcType[] m_calcTypes = new UnitAbilityMasterData.ParameterCalcType[PARAM_NUM];

		public AbilityMasterData(int id, string abilityName, string flavorText, bool showOutGame, int category,
			UnitAbilityMasterData.AbilityReferenceLevelMode refLevelMode, int limitLevel,
			UnitAbilityMasterData.AbilityTimming timming, UnitAbilityMasterData.AbilityType type,
			float base1, float max1, int calc1, float base2, float max2, int calc2, float base3, float max3, int calc3,
			float base4, float max4, int calc4, float base5, float max5, int calc5, float base6, float max6, int calc6,
			float base7, float max7, int calc7, float base8, float max8, int calc8, float base9, float max9, int calc9)
		{
			m_id = id;
			m_abilityName = abilityName;
			m_flavorText = flavorText;
			m_showOutGame = showOutGame;
			m_category = category;
			m_refLevelMode = refLevelMode;
			m_limitLevel = limitLevel;
			m_timming = timming;
			m_type = type;
			SetParam(0, base1, max1, calc1);
			SetParam(1, base2, max2, calc2);
			SetParam(2, base3, max3, calc3);
			SetParam(3, base4, max4, calc4);
			SetParam(4, base5, max5, calc5);
			SetParam(5, base6, max6, calc6);
			SetParam(6, base7, max7, calc7);
			SetParam(7, base8, max8, calc8);
			SetParam(8, base9, max9, calc9);
		}

		private void SetParam(int index, float baseValue, float maxValue, int calcType)
		{
			m_baseParams[index] = new FFloat64(baseValue);
			m_maxParams[index] = new FFloat64(maxValue);
			m_calcTypes[index] = (UnitAbilityMasterData.ParameterCalcType)calcType;
		}

		/// <summary>
		/// 主キーでマスターデータ取得: no row gives null, as UnitAbilityMasterData.GetMaster does.
		/// </summary>
		public static AbilityMasterData GetMaster(int primaryKey)
		{
			UnitAbilityMasterData d = UnitAbilityMasterData.GetMaster(primaryKey);
			if (d == null)
			{
				return null;
			}
			return new AbilityMasterData(d.id, d.name, d.description, d.isDisplay, d.ability_category,
				(UnitAbilityMasterData.AbilityReferenceLevelMode)d.reference_type, d.level_max,
				(UnitAbilityMasterData.AbilityTimming)d.trriger_timing, d.ability_type_enum,
				(float)d.parameter1_min, (float)d.parameter1_max, d.parameter1_calc_type,
				(float)d.parameter2_min, (float)d.parameter2_max, d.parameter2_calc_type,
				(float)d.parameter3_min, (float)d.parameter3_max, d.parameter3_calc_type,
				(float)d.parameter4_min, (float)d.parameter4_max, d.parameter4_calc_type,
				(float)d.parameter5_min, (float)d.parameter5_max, d.parameter5_calc_type,
				(float)d.parameter6_min, (float)d.parameter6_max, d.parameter6_calc_type,
				(float)d.parameter7_min, (float)d.parameter7_max, d.parameter7_calc_type,
				(float)d.parameter8_min, (float)d.parameter8_max, d.parameter8_calc_type,
				(float)d.parameter9_min, (float)d.parameter9_max, d.parameter9_calc_type);
		}

		/// <summary>
		/// The value at the given level: level 1 gives the base, m_limitLevel the max. A limit of 1
		/// or less gives the max, as BuffMasterData does.
		/// </summary>
		public FFloat64 GetParam(int index, int level)
		{
			FFloat64 min = m_baseParams[index];
			FFloat64 max = m_maxParams[index];
			if (m_limitLevel <= 1)
			{
				return max;
			}

			int steps = m_limitLevel - 1;
			if (m_calcTypes[index] == UnitAbilityMasterData.ParameterCalcType.GEOMETRIC && min > 0 && max > 0)
			{
				// 等比: min * q^(level-1) with q^(limit-1) = max/min; q is found by bisection so
				// that only fixed-point arithmetic is used.
				FFloat64 ratio = max / min;
				FFloat64 lo = ratio < 1 ? ratio : FFloat64.kOne;
				FFloat64 hi = ratio < 1 ? FFloat64.kOne : ratio;
				for (int i = 0; i < 32; i++)
				{
					FFloat64 mid = (lo + hi) / 2;
					if (Power(mid, steps, ratio) < ratio) { lo = mid; } else { hi = mid; }
				}
				return min * Power(lo, level - 1, ratio);
			}

			// 線形補間
			return min + (max - min) * (level - 1) / steps;
		}

		/// <summary>
		/// value^count; a growing product stops once it passes limit, so it cannot overflow.
		/// </summary>
		private static FFloat64 Power(FFloat64 value, int count, FFloat64 limit)
		{
			FFloat64 result = FFloat64.kOne;
			for (int i = 0; i < count && !(value > 1 && result > limit); i++)
			{
				result *= value;
			}
			return result;
		}
	}
}
