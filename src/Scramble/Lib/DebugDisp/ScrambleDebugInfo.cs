namespace Scramble.Lib.DebugDisp
{
	using UnityEngine;

	/// <summary>
	/// Debug information panel (frame rate and memory displays under it), shown or hidden.
	/// </summary>
	public class ScrambleDebugInfo : MonoBehaviour
	{
		public bool isActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}
}
