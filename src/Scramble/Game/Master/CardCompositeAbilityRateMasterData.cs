/*
 * Holds, for one material rarity, twenty float ability rates, one per level from 1 to 20. Records
 * are keyed by material_rarity rather than id, and GetAbilityRate turns a level number into the
 * matching column.
 */
using Scramble.Lib.Api;
using UnityEngine;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class CardCompositeAbilityRateMasterData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public int material_rarity;

		[SerializeField]
		public float base_ability_level1;

		[SerializeField]
		public float base_ability_level2;

		[SerializeField]
		public float base_ability_level3;

		[SerializeField]
		public float base_ability_level4;

		[SerializeField]
		public float base_ability_level5;

		[SerializeField]
		public float base_ability_level6;

		[SerializeField]
		public float base_ability_level7;

		[SerializeField]
		public float base_ability_level8;

		[SerializeField]
		public float base_ability_level9;

		[SerializeField]
		public float base_ability_level10;

		[SerializeField]
		public float base_ability_level11;

		[SerializeField]
		public float base_ability_level12;

		[SerializeField]
		public float base_ability_level13;

		[SerializeField]
		public float base_ability_level14;

		[SerializeField]
		public float base_ability_level15;

		[SerializeField]
		public float base_ability_level16;

		[SerializeField]
		public float base_ability_level17;

		[SerializeField]
		public float base_ability_level18;

		[SerializeField]
		public float base_ability_level19;

		[SerializeField]
		public float base_ability_level20;

		/// <summary>
		/// Levels 1 to 20 map straight to their column; 0, negatives and anything above 20 fall
		/// back to level 1, so GetAbilityRate(25) returns base_ability_level1.
		/// </summary>
		public float GetAbilityRate(int level)
		{
			switch(level)
			{
			case 1: return base_ability_level1;
			case 2: return base_ability_level2;
			case 3: return base_ability_level3;
			case 4: return base_ability_level4;
			case 5: return base_ability_level5;
			case 6: return base_ability_level6;
			case 7: return base_ability_level7;
			case 8: return base_ability_level8;
			case 9: return base_ability_level9;
			case 10: return base_ability_level10;
			case 11: return base_ability_level11;
			case 12: return base_ability_level12;
			case 13: return base_ability_level13;
			case 14: return base_ability_level14;
			case 15: return base_ability_level15;
			case 16: return base_ability_level16;
			case 17: return base_ability_level17;
			case 18: return base_ability_level18;
			case 19: return base_ability_level19;
			case 20: return base_ability_level20;
			default: return base_ability_level1;
			}
		}

		/// <summary>
		/// Keyed by material_rarity, not id, so two rows with the same rarity share one key and id
		/// plays no part in keyed lookup.
		/// </summary>
		public override string PrimaryKey {
			get {
				return this.material_rarity.ToString();
			}
		}

		/// <summary>
		/// "id" compares obj, which must be a string, with PrimaryKey, which is material_rarity;
		/// for material_rarity 3 the string "3" matches whatever the id field holds.
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			switch(searchObject) {
			case "id":
				return ((string)obj == this.PrimaryKey);
			default:
				return false;
			}
		}

	}
}
