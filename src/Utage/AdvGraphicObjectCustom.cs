/*
 * Hands drawing and effect color changes to every IAdvGraphicObjectCustom on this object or its
 * children, so the custom behaviour lives in those components.
 */
using UnityEngine;

namespace Utage
{
	/// <summary>
	/// 独自処理
	/// </summary>
	[AddComponentMenu("Utage/ADV/Internal/GraphicObject/Custom")]
	public class AdvGraphicObjectCustom : AdvGraphicObjectPrefabBase
	{
		protected SpriteRenderer sprite;

		protected override void ChangeResourceOnDrawSub(AdvGraphicInfo graphic)
		{
			// Children are searched again on each call, so components added later are included.
			foreach (var item in GetComponentsInChildren<IAdvGraphicObjectCustom>())
			{
				item.ChangeResourceOnDrawSub(graphic);
			}
		}

		internal override void OnEffectColorsChange(AdvEffectColor color)
		{
			foreach (var item in GetComponentsInChildren<IAdvGraphicObjectCustom>())
			{
				item.OnEffectColorsChange(color);
			}
		}
	}
}
