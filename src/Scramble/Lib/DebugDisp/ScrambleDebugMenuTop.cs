/*
 * Menu page type with no members of its own; it uses only the base class.
 */
namespace Scramble.Lib.DebugDisp
{
	using Scramble.Game.Api;
	using UnityEngine;
	using UnityEngine.UI;

	public class ScrambleDebugMenuTop : ScrambleDebugMenuBase
	{
	}
}
