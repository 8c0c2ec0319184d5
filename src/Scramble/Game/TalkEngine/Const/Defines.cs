/*
 * Constants shared by the scenario parser: the "#res"/"#endres" tags that bound the resource block
 * and the ';' that separates statements. It also converts resource type names and window position
 * words into enums.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Const
{
	public static class Defines
	{
		public static readonly string resourceTag		= "#res";
		public static readonly string endResourceTag	= "#endres";
		public static readonly char splitWord = ';';
		
		public static ResourceData.DataType GetTypeEnum(string typeData)
		{
			// Upper-casing makes the type name case-insensitive, so "img" and "Img" both give IMG.
			typeData = typeData.ToUpper ();
			switch (typeData) {
			case "DEFINE":		return ResourceData.DataType.DEFINE;
			case "TEXT":		return ResourceData.DataType.TEXT;
			case "IMG":			return ResourceData.DataType.IMG;
			case "BGM":			return ResourceData.DataType.BGM;
			case "SE":			return ResourceData.DataType.SE;
			case "VOICE":		return ResourceData.DataType.VOICE;
			case "MOVIE":		return ResourceData.DataType.MOVIE;
			case "CHARA":		return ResourceData.DataType.CHARA;
			case "PREFAB":		return ResourceData.DataType.PREFAB;
			}
			// DATA_COUNT is returned for an unknown type, so callers can tell it apart from every
			// real type.
			return ResourceData.DataType.DATA_COUNT;
		}

		public enum eWindowType
		{
			Left,
			Right,
			Center,
			Out,
			Null
		}

		/// <summary>
		/// Matching is case-sensitive, so "L" gives Null. The centre has no one-letter form.
		/// </summary>
		public static eWindowType ToWindowType(string expression)
		{
			switch (expression) {
			case "l":	case "left":		return eWindowType.Left;
			case "r":	case "right":		return eWindowType.Right;
			case "center":					return eWindowType.Center;
			case "out":						return eWindowType.Out;
			}

			return eWindowType.Null;
		}


	}
}
