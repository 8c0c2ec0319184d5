/*
 * Describes one unit buff record as serialized fields. It holds duration, heal and damage-cut
 * ranges, a calculation type with min/max effects for each of attack, destruction, aspd and speed,
 * a kind, a knocking direction and the invalid_debuff flag. The id is both the string primary key
 * and the only field IsMatch compares.
 */
using UnityEngine;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class UnitBuffMasterData : AbstractData
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public int reference_type;
		[SerializeField]
		public int level_max;
		[SerializeField]
		public int duration_min;
		[SerializeField]
		public int duration_max;
		[SerializeField]
		public int attack_calc_type;
		[SerializeField]
		public float attack_effect_min;
		[SerializeField]
		public float attack_effect_max;
		[SerializeField]
		public int destruction_calc_type;
		[SerializeField]
		public float destruction_effect_min;
		[SerializeField]
		public float destruction_effect_max;
		[SerializeField]
		public int aspd_calc_type;
		[SerializeField]
		public float aspd_effect_min;
		[SerializeField]
		public float aspd_effect_max;
		[SerializeField]
		public int speed_calc_type;
		[SerializeField]
		public float speed_effect_min;
		[SerializeField]
		public float speed_effect_max;
		[SerializeField]
		public int knocking_direction;
		[SerializeField]
		public int kind;
		[SerializeField]
		public int heal_min;
		[SerializeField]
		public int heal_max;
		[SerializeField]
		public bool invalid_debuff;
		[SerializeField]
		public float damage_cut_min;
		[SerializeField]
		public float damage_cut_max;

		public override string PrimaryKey{ get{ return id.ToString(); } }

		/// <summary>
		/// The raw kind int is cast to BuffKind without a range check, so an unlisted number yields
		/// an enum value with no named member.
		/// </summary>
		public BuffKind kind_enum{ get { return ( BuffKind )kind; } }

		public override  bool IsMatch( string searchObject, object obj )
		{
			var res = false;

			switch( searchObject )
			{
				case "id":
					// obj must be a boxed int. Any option other than "id" leaves the result false.
					res = ( ( int )obj == id ) ? true : false;
					break;
				default:
					break;
			}

			return res;
		}
	}
}
