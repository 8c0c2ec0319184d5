using UnityEngine;

namespace CommonLib.UI.UGUILibrary
{
	/// <summary>
	/// Width and height of a RectTransform, read from its rect and set through sizeDelta, so the
	/// anchors and the pivot stay where they are.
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
			trans.sizeDelta = new Vector2(trans.sizeDelta.x + width - trans.rect.width, trans.sizeDelta.y);
		}

		public static void SetHeight(this RectTransform trans, float height)
		{
			trans.sizeDelta = new Vector2(trans.sizeDelta.x, trans.sizeDelta.y + height - trans.rect.height);
		}
	}
}
