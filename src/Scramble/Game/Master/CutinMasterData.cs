/*
 * Holds one cut-in row with an id, four movie names and a play area kind value, keyed by the id's
 * text.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class CutinMasterData : AbstractData
	{
		[SerializeField]
		public int id;

		[SerializeField]
		public string movie_name0;

		[SerializeField]
		public string movie_name1;

		[SerializeField]
		public string movie_name2;

		[SerializeField]
		public string movie_name3;

		[SerializeField]
		public int play_area_kind;

		public override string PrimaryKey
		{
			get
			{
				return this.id.ToString();
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			switch (searchObject)
			{
			default:
				result = false;
				break;
			// Here "id" is compared as a boxed int, not as the id's text, so passing a string
			// throws InvalidCastException. Any other option returns false.
			case "id":
				result = (((int)obj == this.id) ? true : false);
				break;
			}
			return result;
		}
	}
}
