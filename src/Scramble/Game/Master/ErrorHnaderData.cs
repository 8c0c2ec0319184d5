/*
 * A data row with no fields whose primary key is always "0" and which matches every search option
 * and value.
 */
using UnityEngine;
using System;
using Scramble.Lib.Api;

namespace Scramble.Game.Master
{
	#region Data
	[System.Serializable]
	public class ErrorHnaderData : AbstractData
	{
		public ErrorHnaderData()
		{
		}
		
		#region implement

		public override string PrimaryKey {
			get {
				return "0";
			}
		}

		public override bool IsMatch (string searchObject, object obj)
		{
			return true;
		}
		#endregion
	}
	#endregion
}
