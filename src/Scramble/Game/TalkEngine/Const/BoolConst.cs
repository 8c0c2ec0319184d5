/*
 * Reads a script expression as a bool. Any nonzero integer and "true", "yes" or "on" (any letter
 * case) are true; everything else is false.
 */
using UnityEngine;

namespace Scramble.Game.TalkEngine.Const
{
	public class BoolConst
	{
		public BoolConst ()
		{
		}
		
		public static bool ToBool(string expression)
		{
			int num;
			if(int.TryParse(expression, out num)) {
				return !(0 == num);
			}
			// A null expression fails TryParse and then throws on ToLower.
			switch (expression.ToLower ()) {
			case "true":	case "yes":	case "on":		return true;
			case "false":	case "no":	case "off":		return false;
			}
			return false;
		}
	}
}
