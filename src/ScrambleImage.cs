/*
 * UI image that swaps between shader-based materials. Plain images use one shared simple material;
 * grayscale images get their own simple material; the alpha texture option gets a fresh alpha-mask
 * material. Awake moves default or matching materials to the shared one and applies the sprites.
 * SetSprite and the grayscale setter keep the textures and the GRAYSCALE_MODE keyword in step with
 * whichever material is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrambleImage : Image
{
 	[SerializeField] public Sprite subSprite;

	[SerializeField] protected bool _useAlphaTexture;
	[SerializeField] protected bool _useAlphaTex;
	[SerializeField] protected bool _grayscaleMode = false;

	static private Material m_sharedSimpleMaterial = null;

	protected static Material GetOriginalSimpleMaterial()
	{
		return new Material(Shader.Find("LovCustom/UI/ScrambleUI"));
	}

	protected static Material GetSharedSimpleMaterial()
	{
		// Created once and reused, so every image using it shares its textures and keywords.
		if (null == m_sharedSimpleMaterial)
		{
			m_sharedSimpleMaterial = GetOriginalSimpleMaterial();
		}
		return m_sharedSimpleMaterial;
	}

	protected static Material GetOriginalAlphaMaterial()
	{
		return new Material(Shader.Find("LovCustom/UI/HighPrecisionAlphaUI"));
	}

	[SerializeField]
	public Sprite alphaSprite
	{
		get { return null; }
		set {
		}
	}

	public bool useAlphaTexture
	{
		get { return false; }
		set {
            _useAlphaTexture = false;
		}
	}

	public bool useAlphaTex
	{
		get { return _useAlphaTex; }
		set {
			_useAlphaTex = value;

			if (_useAlphaTex)
			{
				// Each true assignment builds a new alpha material; false returns to the shared
				// simple one.
				material = GetOriginalAlphaMaterial();
			} else
			{
				material = GetSharedSimpleMaterial();
			}
		}
	}

	public bool grayscaleMode
	{
		get { return _grayscaleMode; }
		set
		{
			_grayscaleMode = value;
			UpdateMaterialGrayscale();
		}
	}

	[ContextMenu("Reverse Gray Mode")]
	public void ReverseGrayScaleMode()
	{
		this.grayscaleMode = !this.grayscaleMode;
	}

    protected override void Awake()
	{
		base.Awake();

			defaultMaterial.mainTexture = null;

		// A grayscale image keeps its own material, since grayscale needs one that is not shared.
		if (!_grayscaleMode && material.name == "LovCustom/UI/ScrambleUI")
		{
			material = GetSharedSimpleMaterial();
		}
		if (material.name == "Default UI Material")
		{
			material = GetSharedSimpleMaterial();
		}

		if (material.name == "LovCustom/UI/HighPrecisionAlphaUI" && !useAlphaTex )
		{
			material = GetSharedSimpleMaterial();
		}

		SetSprite(sprite, subSprite);
	}

	public void SetSprite( Sprite main, Sprite alpha=null)
	{
		if (main && main.texture && material != null)
		{
			sprite = main;
			material.SetTexture("_MainTex", main.texture);
		}

		if (alpha && alpha.texture && _useAlphaTex)
		{
			if( material.name != "LovCustom/UI/HighPrecisionAlphaUI" ) { material = GetOriginalAlphaMaterial(); }
			if (material != null)
			{
				subSprite = alpha;
				material.SetTexture("_MaskTex", alpha.texture);
			}
		}

		UpdateMaterialGrayscale();
	}

	protected void UpdateMaterialGrayscale()
	{
		if (_grayscaleMode ) /* 白黒モードオンの場合の */
		{
			// The keyword is never enabled on the shared material, because that would turn every
			// image using it gray; a private copy is made first.
			if (material == null || material == m_sharedSimpleMaterial )
			{
				material = GetOriginalSimpleMaterial();
			}
			material.EnableKeyword("GRAYSCALE_MODE");
		}
		else
		{
			if (material == null )
			{
				material = GetSharedSimpleMaterial();
			}
			material.DisableKeyword("GRAYSCALE_MODE");
		}
	}
}
