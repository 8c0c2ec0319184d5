/*
 * Shows a 2D prefab by caching its SpriteRenderer when a resource is drawn, then applies effect
 * color changes to that renderer's color.
 */
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// 2Dのことピック表示をするためのプレハブ
	/// </summary>
	[AddComponentMenu("Utage/ADV/Internal/GraphicObject/2DPrefab")]
	public class AdvGraphicObject2DPrefab : AdvGraphicObjectPrefabBase
	{
		protected SpriteRenderer sprite;

		protected override void ChangeResourceOnDrawSub(AdvGraphicInfo graphic)
		{
			sprite = currentObject.GetComponent<SpriteRenderer>();
		}

		internal override void OnEffectColorsChange(AdvEffectColor color)
		{
			// This is skipped until a resource has been drawn, or when the drawn prefab has no
			// SpriteRenderer.
			if (sprite == null) return;
			sprite.color = color.MulColor;
		}
	}
}
