/*
 * Stores one key/value constant as strings and converts it on demand. GetValue fetches the row
 * through ConstantMasterList and returns null when none comes back. The typed getters build on
 * GetValue and fall back to NaN, 0 or false when the value is missing, empty or unparseable. A
 * separate getter reads the Photon room list wait time with its own default.
 */
using Scramble.Lib.Api;
using System;
using System.Globalization;
using UnityEngine;

namespace Scramble.Game.Master
{
	[Serializable]
	public class ConstantMasterData : AbstractData
	{
		[SerializeField]
		public string key;

		[SerializeField]
		public string value;

		public override string PrimaryKey
		{
			get
			{
				return this.key.ToString();
			}
		}

		/// <summary>
		/// Only "key" is recognised, and it expects a string. Every other option returns false.
		/// </summary>
		public override bool IsMatch(string searchObject, object obj)
		{
			bool result = false;
			switch (searchObject)
			{
			case "key":
				result = ((string)obj == this.key);
				break;
			}
			return result;
		}

		public static string GetValue(string key)
		{
			ConstantMasterList constantMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData) as ConstantMasterList;
			ConstantMasterData constantMasterData = constantMasterList.Search(key) as ConstantMasterData;
			string result;
			if (constantMasterData == null)
			{
				result = null;
			}
			else
			{
				result = constantMasterData.value;
			}
			return result;
		}

		/// <summary>
		/// Parsing uses the invariant culture with thousands separators allowed, so "1,234.5" reads
		/// as 1234.5 on any device locale. Callers must test the result with float.IsNaN, since NaN
		/// never equals itself.
		/// </summary>
		public static float GetFloat(string key)
		{
			string value = ConstantMasterData.GetValue(key);
			float result;
			if (string.IsNullOrEmpty(value))
			{
				result = float.NaN;
			}
			else
			{
				float parsed;
				if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsed))
				{
					result = parsed;
				}
				else
				{
					result = float.NaN;
				}
			}
			return result;
		}

		public static int GetInt(string key)
		{
			string value = ConstantMasterData.GetValue(key);
			int result;
			if (string.IsNullOrEmpty(value))
			{
				result = 0;
			}
			else
			{
				int parsed;
				// int.TryParse here uses the current culture and integer style, so text such as
				// "3.0" or "1,000" fails and gives 0.
				if (int.TryParse(value, out parsed))
				{
					result = parsed;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		public static bool GetBool(string key)
		{
			string value = ConstantMasterData.GetValue(key);
			bool result;
			if (string.IsNullOrEmpty(value))
			{
				result = false;
			}
			else
			{
				// "true" is matched in any letter case, and otherwise any nonzero integer counts
				// as true. For example, "TRUE" and "2" give true, while "0" and "yes" give false.
				if ("true" == value.ToLower())
				{
					result = true;
				}
				else
				{
					int parsed;
					if (int.TryParse(value, out parsed))
					{
						result = (0 != parsed);
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A present value is read with int.Parse, which throws on non-numeric text, and is then
		/// clamped to at least 1, so "0" becomes 1. A missing row gives 5.
		/// </summary>
		public static int GetPhotonRoomListWaitTime()
		{
			int waitTime = 0;
			ConstantMasterData constantMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("get_photon_roomlist_wait_time") as ConstantMasterData;
			int result;
			if (constantMasterData != null)
			{
				waitTime = int.Parse(constantMasterData.value);
				result = Mathf.Clamp(waitTime, 1, int.MaxValue);
			}
			else
			{
				result = 5;
			}
			return result;
		}
	}
}
