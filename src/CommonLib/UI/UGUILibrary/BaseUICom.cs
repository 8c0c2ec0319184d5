/*
 * Base component for UI objects on a RectTransform: it caches the RectTransform on first access
 * and reports its sizeDelta as Size and its anchoredPosition as centerPos.
 */
using UnityEngine;

namespace CommonLib.UI.UGUILibrary
{
	/// <summary>
	/// UI
	/// </summary>
	[RequireComponent (typeof(RectTransform))]
	public class BaseUICom : MonoBehaviour
	{
		protected RectTransform _rectTrans;

		public RectTransform rectTrans
		{
			get {
				if (this._rectTrans == null)
				{
					this._rectTrans = GetComponent<RectTransform>();
				}
                return _rectTrans;
			}
		}

		public virtual Vector2 Size {
			get {
				return rectTrans.sizeDelta;
			}
		}
		public virtual Vector2 centerPos {
			get {
				return rectTrans.anchoredPosition;
			}
		}
	}
}
