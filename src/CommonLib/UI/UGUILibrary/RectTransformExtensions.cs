using UnityEngine;

namespace CommonLib.UI.UGUILibrary
{
	/// <summary>
	/// Width and height of a RectTransform, read from its rect and set along its current anchors.
	/// </summary>
	public static class RectTransformExtensions
	{
		public static float GetWidth(this RectTransform trans)
		{
			return trans.rect.width;
		}

		public static float GetHeight(this RectTransform trans)
		{
			return trans.rect.height;
		}

		public static void SetWidth(this RectTransform trans, float width)
		{
			trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		}

		public static void SetHeight(this RectTransform trans, float height)
		{
			trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		}
	}
}
