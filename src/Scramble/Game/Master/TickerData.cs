/*
 * Holds one ticker message row. IsMatch compares by id text or by display_target, and obj must be
 * a string or the cast throws.
 */
using UnityEngine;

namespace Scramble.Game.Master {
	[System.Serializable]
	public class TickerData : AbstractData {
		public int id;
		public string message;
		public string display_target;
		public int started_at;
		public int finished_at;
	
		public override string PrimaryKey { 
			get { 
				return Index.ToString();
			} 
		}
		
		public override bool IsMatch(string searchObject, object obj) {
			switch (searchObject) {
			case "id": 
				return id.ToString() == (string)obj;
			case "display_target":
				return display_target == (string)obj;
			}
			return false;
		}
	
	}
}
