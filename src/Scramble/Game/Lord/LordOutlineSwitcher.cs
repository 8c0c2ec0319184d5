/*
 * Turns outlines on and off for a lord model by swapping each material's shader between the plain
 * and outline versions of the toon shader, with the alpha variant mapped separately. Start caches
 * the four shaders and every skinned mesh renderer below this object, inactive ones included. Both
 * methods therefore work only after Start has run.
 */
using UnityEngine;

namespace Scramble.Game.Lord
{
	public class LordOutlineSwitcher : MonoBehaviour
	{
		private Shader m_shaderToon;
		private Shader m_shaderToonAlpha;
		private Shader m_shaderToonOutline;
		private Shader m_shaderToonAlphaOutline;
		private SkinnedMeshRenderer[] m_renderers;

		private const string SHADER_NAME_TOON = "LovCustom/cal/lov_cal_lit_toon";
		private const string SHADER_NAME_TOON_ALPHA = "LovCustom/cal/lov_cal_lit_toon_alpha_wside";
		private const string SHADER_NAME_TOON_OUTLINE = "LovCustom/cal/lov_cal_lit_toon_outline";
		private const string SHADER_NAME_TOON_ALPHA_OUTLINE = "LovCustom/cal/lov_cal_lit_toon_alpha_wside_outline";

		// --------------------------------------------------------------------------------
		// Unity call..
		
		private void Start()
		{
			this.m_shaderToon = Shader.Find( SHADER_NAME_TOON );
			this.m_shaderToonAlpha = Shader.Find( SHADER_NAME_TOON_ALPHA );
			this.m_shaderToonOutline = Shader.Find( SHADER_NAME_TOON_OUTLINE );
			this.m_shaderToonAlphaOutline = Shader.Find( SHADER_NAME_TOON_ALPHA_OUTLINE );
			this.m_renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
		}

		public void EnableOutline()
		{
			foreach( SkinnedMeshRenderer smr in this.m_renderers )
			{
				foreach (Material mat in smr.materials)
				{
					// Shaders are matched by name, and materials using any other shader are left
					// untouched; a second call finds no plain toon shaders left and changes
					// nothing.
					if( mat.shader.name == SHADER_NAME_TOON )
					{
						mat.shader = this.m_shaderToonOutline;
					}
					else if( mat.shader.name == SHADER_NAME_TOON_ALPHA )
					{
						mat.shader = this.m_shaderToonAlphaOutline;
					}
				}
			}
		}

		public void DisableOutline()
		{
			foreach( SkinnedMeshRenderer smr in this.m_renderers )
			{
				foreach (Material mat in smr.materials)
				{
					// Mirror of EnableOutline: only the two outline shaders are mapped back to
					// their plain versions.
					if( mat.shader.name == SHADER_NAME_TOON_OUTLINE )
					{
						mat.shader = this.m_shaderToon;
					}
					else if( mat.shader.name == SHADER_NAME_TOON_ALPHA_OUTLINE )
					{
						mat.shader = this.m_shaderToonAlpha;
					}
				}
			}
		}
	}
}
