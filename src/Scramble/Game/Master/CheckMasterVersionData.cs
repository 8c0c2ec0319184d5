/*
 * Carries a master data version and host as a single row whose key is always "0" and whose IsMatch
 * accepts every option, so any scan returns it.
 */
using Scramble.Lib.Api;
using System;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class CheckMasterVersionData : AbstractData
	{
		[SerializeField]
		public string version;

		[SerializeField]
		public string host;

		public override string PrimaryKey
		{
			get
			{
				return "0";
			}
		}

		public override bool IsMatch(string searchObject, object obj)
		{
			return true;
		}
	}
}
