/*
 * Holds one row per battle_id with its event_id, phase and win counts, and a row can be matched by
 * either battle_id or event_id.
 */
using UnityEngine;
using Scramble.Lib.Api;
using System;

namespace Scramble.Game.Master
{
	[System.Serializable]
	public class EventConditionData : AbstractData
	{
		/**
		 * イベント支配率条件
		 */
		[SerializeField]
		public int battle_id;

		[SerializeField]
		public int event_id;

		[SerializeField]
		public int phase;

		[SerializeField]
		public int total_win_count;

		[SerializeField]
		public int remained_next_reward_win_count;

		#region implement

		public override string PrimaryKey {
			get {
				return this.battle_id.ToString();
			}
		}

		public override bool IsMatch (string searchObject, object obj)
		{
			switch ( searchObject ) {
			case "battle_id":
				// Both options expect a boxed int, so a string id such as "4" fails at the cast.
				return ((int)obj == this.battle_id) ? true : false;	
			case "event_id":
				return ((int)obj == this.event_id) ? true : false;	
			default:
				return false;	
			}
		}

		#endregion
	}
}
