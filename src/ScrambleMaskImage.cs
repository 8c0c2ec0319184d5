/*
 * Image variant for alpha masking. When useAlphaTexture is set and an alpha sprite is given, it
 * replaces its material with a new alpha shader material, sets the grayscale keyword and binds the
 * alpha texture as _AlphaTex. Awake applies the serialized sprites.
 */
using UnityEngine;
using UnityEngine.UI;

using Enum		= System.Enum;
using Object	= System.Object;

public class ScrambleMaskImage : Image
{
	/**ギミック要素検討  */
	[SerializeField]
	public Sprite alphaSprite;
	[SerializeField]
	public bool useAlphaTexture = false;
	[SerializeField]
	public bool grayscaleMode = false;

	private Material createdMaterial;

	protected override void Awake()
	{
		base.Awake();
		defaultMaterial.mainTexture = null;
		SetSprite(this.sprite, alphaSprite);
	}

	public void SetSprite(Sprite main, Sprite alpha)
	{
		if (main && main.texture && material != null)
		{
			sprite = main;
			material.SetTexture("_MainTex", main.texture);
		}

		if (alpha && alpha.texture && useAlphaTexture)
		{
			// Only the material made here is destroyed before it is replaced; DestroyImmediate is
			// used in the editor because Destroy works only in play mode.
			if (createdMaterial != null)
			{
				if (Application.isPlaying) { Destroy(createdMaterial); }
				else { DestroyImmediate(createdMaterial); }
			}
			createdMaterial = new Material(Shader.Find("LovCustom/UI/HighPrecisionAlphaUI"));
			material = createdMaterial;

			if (grayscaleMode) { material.EnableKeyword("GRAYSCALE_MODE"); }
			else { material.DisableKeyword("GRAYSCALE_MODE"); }

			if (material != null)
			{
				alphaSprite = alpha;
				material.SetTexture("_AlphaTex", alpha.texture);
			}
		}
	}
}
