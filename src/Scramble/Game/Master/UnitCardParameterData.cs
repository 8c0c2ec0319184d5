/*
 * Holds one unit card parameter row and turns it into a display or numeric value for a given unit
 * level. The parameter field picks the rule: "level" grows min_level_param by 5% per level above
 * 1, and "interpolation" moves linearly from min_level_param to max_level_param. Both rules return
 * min_level_param when the max level is 1 or less, and return max_level_param once the level
 * reaches the max. is_float_calc decides whether results keep fractions or become whole numbers. A
 * static helper finds a row by detail table id and ingame_detail.
 */
using UnityEngine;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class UnitCardParameterData : AbstractData
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public int unit_detail_table_id;
		[SerializeField]
		public string title;
		[SerializeField]
		public string parameter;
		[SerializeField]
		public float min_level_param;
		[SerializeField]
		public float max_level_param;
		[SerializeField]
		public string notation;
		[SerializeField]
		public bool is_float_calc;
		[SerializeField]
		public int info_detail_table_id;
		[SerializeField]
		public string info_title;
		[SerializeField]
		public int ingame_detail;

		public override string PrimaryKey{ get{ return id.ToString(); } }

		public string GetParameter( int unitLevel = 1, int maxLevel = 25 )
		{
			if( parameter == "level" )
			{
				// The default arguments treat the unit as level 1 of 25, which starts from
				// min_level_param with no growth applied.
				return CalcStatusLevel( min_level_param, max_level_param, unitLevel, maxLevel ).ToString();
			}
			else if( parameter == "interpolation" )
			{
				return CalcStatusInterpolation( min_level_param, max_level_param, unitLevel, maxLevel ).ToString();
			}

			// Any other text, including an unrecognised rule name, is returned verbatim, whereas
			// the numeric getters return zero for it.
			return parameter;
		}

		public int GetParameterInt( int unitLevel = 1, int unitMaxLevel = 25 )
		{
			if( parameter == "level" )
			{
				var statusLevel = CalcStatusLevel( min_level_param, max_level_param, unitLevel, unitMaxLevel );
				// The result is rounded to the nearest int, so a level result of 110.25 becomes
				// 110.
				return Mathf.RoundToInt( statusLevel );
			}
			else if( parameter == "interpolation" )
			{
				var status = CalcStatusInterpolation( min_level_param, max_level_param, unitLevel, unitMaxLevel );
				return Mathf.RoundToInt( status );
			}

			// ä¸æ­£å€¤(è¨­å®šé–“é•ã„)
			return 0;
		}

		public float GetParameterFloat( int unitLevel = 1, int unitMaxLevel = 25 )
		{
			if( parameter == "level" )
			{
				return CalcStatusLevel( min_level_param, max_level_param, unitLevel, unitMaxLevel );
			}
			else if( parameter == "interpolation" )
			{
				return CalcStatusInterpolation( min_level_param, max_level_param, unitLevel, unitMaxLevel );
			}

			// ä¸æ­£å€¤(è¨­å®šé–“é•ã„)
			return 0.0f;
		}

		// å†…æŒ¿è¨ˆç®—.
		private float CalcStatusInterpolation( float base_value, float max_value, int now_level, int max_level )
		{
			// maxLevelãŒ1ã¨0ã¾ãŸã¯ãã‚Œä»¥ä¸‹ã®å ´åˆ.
			if( max_level <= 1 )
				return base_value;

			// ãƒ¬ãƒ™ãƒ«ãŒMAXãƒ¬ãƒ™ãƒ«ã‚’è¶…ãˆã¦ã‚‹å ´åˆ.
			if( now_level >= max_level )
				return max_value;

			// ã‚¹ãƒ†ãƒ¼ã‚¿ã‚¹è¨ˆç®—
			var tmpBase = new FFloat64( base_value );
			// tmpMax holds the span between the two ends rather than the upper end itself.
			var tmpMax = new FFloat64( max_value - base_value );
			// now_level has no lower clamp, so level 0 extrapolates one step below the base. With
			// the figures in the example below, that gives 8.
			var tmpLevel = new FFloat64( now_level );
			var tmpMaxLevel = new FFloat64( max_level );

			if( tmpLevel > tmpMaxLevel )
				tmpLevel = tmpMaxLevel;

			float value = 0.0f;
			if( is_float_calc )
			{
				// With base 10, max 58 and level 13 of 25, this gives 10 + 48 * 12 / 24 = 34. With
				// base 1, max 2 and level 2 of 4, it gives 1.333, which rounds to 1.33.
				var ffl64_value = tmpBase + ( ( tmpMax * ( tmpLevel - 1 ) ) / ( tmpMaxLevel - 1 ) );
				var fl_value = ffl64_value.FloatValue;
				value = Mathf.Round( fl_value * 100f ) / 100f; //å°æ•°ç¬¬ä¸‰ä½å››æ¨äº”å…¥.
			}
			else
			{
				var ffl64_value = tmpBase + ( ( tmpMax * ( tmpLevel - 1 ) ) / ( tmpMaxLevel - 1 ) );
				// The whole-number path takes the fixed-point IntValue and skips the two-decimal
				// rounding.
				var in_value = ffl64_value.IntValue;
				value = in_value;
			}

			return value;
		}

		// ãƒ¬ãƒ™ãƒ«1ã«ã¤ãã€1.05å€ã®å€¤ã‚’æŒ‡ã™.
		private float CalcStatusLevel( float base_value, float max_value, int now_level, int max_level )
		{
			// maxLevelãŒ1ã¨0ã¾ãŸã¯ãã‚Œä»¥ä¸‹ã®å ´åˆ.
			if( max_level <= 1 )
				return base_value;

			// ãƒ¬ãƒ™ãƒ«ãŒMAXãƒ¬ãƒ™ãƒ«ã‚’è¶…ãˆã¦ã‚‹å ´åˆ.
			if( now_level >= max_level )
				return max_value;

			// max_value is not approached gradually: levels below max_level give base *
			// 1.05^(level - 1), and reaching max_level jumps straight to max_value. For example,
			// base 100 at level 3 gives 110.25, which becomes 110 when is_float_calc is false.
			var value = base_value;
			for( var i = 1; i < now_level; i++ )
				value *= 1.05f;

			if( !is_float_calc )
				value = Mathf.Round( value );

			return value;
		}

		public override bool IsMatch( string searchObject, object obj )
		{
			var res = false;

			// Only "id" and "unit_detail_table_id" are compared, and obj must be a boxed int. Any
			// other option gives false.
			switch( searchObject )
			{
				case "id":
					res = ( ( int )obj == id ) ? true : false;
					break;
				case "unit_detail_table_id":
					res = ( ( int )obj == unit_detail_table_id ) ? true : false;
					break;
				default:
					break;
			}

			return res;
		}

		static public UnitCardParameterData GetMasterFromDetailIDAndInGameIndex( int unitDetailID, int ingameIdx )
		{
			UnitCardParameterData[] CardParamArr = null;
			UnitCardParameterList masterList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.UnitCardParameterData ) as UnitCardParameterList;
			// SearchAll builds a UnitCardParameterData array, so the as cast keeps it. When a
			// detail id has no rows, that array holds one null slot, which the null check below
			// skips.
			CardParamArr = masterList.SearchAll("unit_detail_table_id",unitDetailID) as UnitCardParameterData[]; 
			
			foreach( UnitCardParameterData targetMaster in CardParamArr)
			{
				if(targetMaster!= null && targetMaster.ingame_detail == ingameIdx)
					 return targetMaster;
			}   
			
			// This is also reached when rows exist for the detail id but none has the requested
			// ingame_detail.
			return null;
		}
	}
}
