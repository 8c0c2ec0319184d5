/*
 * Holds one serializable session record, a native session id and a shared key, always stored under
 * the same primary key.
 */
using System;
using Scramble.Lib.Util;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class DALTALORSessionData : AbstractData
	{
		[SerializeField] public string nativeSessionId;
		[SerializeField] public string sharedSecurityKey;

		public DALTALORSessionData() {}

		// プロパティ.
		public override string PrimaryKey
		{
			get{ return "0"; } // セッションデータは１つしか保持しないので、PrimaryKeyを固定にしています。
		}

		public override bool IsMatch( string searchObject, object obj )
		{
			// Every option and value matches.
			return true;
		}
	}

}
