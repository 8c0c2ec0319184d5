/*
 * Debug menu page with no controls: Setup and ResetMenu both do nothing.
 */
namespace Scramble.Lib.DebugDisp
{
	using System;

	public class ScrambleDebugMenuResult : ScrambleDebugMenuBase
	{
		public override void Setup(Action callback)
		{
		}

		public override void ResetMenu()
		{
		}
	}
}
