using Scramble.Lib.Api;
using System;
using System.Globalization;
using UnityEngine;

namespace Scramble.Game.Master
{
	/// <summary>
	/// Game constant stored as a key/value string pair and keyed by key.
	/// </summary>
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

		/// <summary>
		/// Returns null when the key is missing from the table.
		/// </summary>
		public static string GetValue(string key)
		{
			ConstantMasterData constantMasterData = null;
			ConstantMasterList constantMasterList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData) as ConstantMasterList;
			constantMasterData = (constantMasterList.Search(key) as ConstantMasterData);
			bool flag = constantMasterData == null;
			string result;
			if (flag)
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
		/// NaN marks a missing or unparsable value. Test it with float.IsNaN, since NaN == NaN is
		/// false.
		/// </summary>
		public static float GetFloat(string key)
		{
			string value = ConstantMasterData.GetValue(key);
			bool flag = string.IsNullOrEmpty(value);
			float result;
			if (flag)
			{
				result = float.NaN;
			}
			else
			{
				float num;
				bool flag2 = float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
				if (flag2)
				{
					result = num;
				}
				else
				{
					result = float.NaN;
				}
			}
			return result;
		}

		/// <summary>
		/// A missing or unparsable value returns 0, which cannot be told apart from a stored 0.
		/// </summary>
		public static int GetInt(string key)
		{
			string value = ConstantMasterData.GetValue(key);
			bool flag = string.IsNullOrEmpty(value);
			int result;
			if (flag)
			{
				result = 0;
			}
			else
			{
				int num;
				bool flag2 = int.TryParse(value, out num);
				if (flag2)
				{
					result = num;
				}
				else
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// True for "true" in any letter case or any nonzero integer. Everything else is false.
		/// </summary>
		public static bool GetBool(string key)
		{
			string value = ConstantMasterData.GetValue(key);
			bool flag = string.IsNullOrEmpty(value);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = "true" == value.ToLower();
				if (flag2)
				{
					result = true;
				}
				else
				{
					int num;
					bool flag3 = int.TryParse(value, out num);
					if (flag3)
					{
						result = (0 != num);
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		public static int GetPhotonRoomListWaitTime()
		{
			int num = 0;
			ConstantMasterData constantMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("get_photon_roomlist_wait_time") as ConstantMasterData;
			bool flag = constantMasterData != null;
			int result;
			if (flag)
			{
				// int.Parse throws on a non-numeric value. The clamp forces a minimum of 1, and a
				// missing row defaults to 5.
				num = int.Parse(constantMasterData.value);
				result = Mathf.Clamp(num, 1, 2147483647);
			}
			else
			{
				result = 5;
			}
			return result;
		}
	}
}
