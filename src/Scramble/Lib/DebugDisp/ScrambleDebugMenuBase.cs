namespace Scramble.Lib.DebugDisp
{
	using System;
	using UnityEngine;

	/// <summary>
	/// One panel of the debug menu. Setup gets the action that closes the debug menu; ResetMenu
	/// puts the panel's inputs back when the menu is shown again.
	/// </summary>
	public class ScrambleDebugMenuBase : MonoBehaviour
	{
		public virtual void Setup(Action callback)
		{
		}

		public virtual void ResetMenu()
		{
		}
	}
}
