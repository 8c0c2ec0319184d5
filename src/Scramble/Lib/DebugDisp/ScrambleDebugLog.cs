namespace Scramble.Lib.DebugDisp
{
	using UnityEngine;

	/// <summary>
	/// Debug log panel, shown or hidden.
	/// </summary>
	public class ScrambleDebugLog : MonoBehaviour
	{
		public bool isActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}
}
