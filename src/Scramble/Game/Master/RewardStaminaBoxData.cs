/*
 * Holds one stamina box entry with a name, an effect name and a cost.
 */
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class RewardStaminaBoxData : AbstractData
	{
		[SerializeField]public string name;
        [SerializeField]public string effect_name;
        [SerializeField]public int cost;

		public RewardStaminaBoxData() {}

		public override string PrimaryKey
		{
			// The name doubles as the key, so an "id" search compares the given string with name.
			get{ return this.name; }
		}
		public override bool IsMatch( string searchObject, object obj )
		{
			switch( searchObject )
			{
			case "id":
				return (string)obj == this.PrimaryKey;
			}
			return false;
		}

	}
}
