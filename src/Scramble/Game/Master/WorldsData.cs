/*
 * Holds a record with an id, a reward table id, a required point value and five reward ids. All
 * fields are private and serialized by Unity.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class WorldsData : AbstractData
	{
		[SerializeField] int id;
		[SerializeField] int event_personal_reward_table_id;

		[SerializeField] int required_point;
		[SerializeField] int reward_id1;
		[SerializeField] int reward_id2;
		[SerializeField] int reward_id3;
		[SerializeField] int reward_id4;
		[SerializeField] int reward_id5;

		public WorldsData()
		{

		}

		public override string PrimaryKey {
			get {
				return id.ToString ();
			}
		}

		/// <summary>
		/// Returns true for any option and any value.
		/// </summary>
		public override bool IsMatch (string searchObject, object obj)
		{
			return true;
		}
	}
}
