/*
 * Lazily created singleton that caches sprites built from textures, keyed by asset name. Scenario
 * preloading fills the cache through CreateSpriteCache, and GetSprite serves cached sprites first,
 * falling back to AssetManager for any name that is not cached.
 */
using System.Collections.Generic;
using UnityEngine;
using Norberex.BaseSystem.Scene;
using Norberex.BaseSystem.AB;
using Scramble.Game;
using Norberex.BaseSystem.Sound;
using Norberex.Util;
using Scramble.Game.Api;
using Scramble.Lib.File;
using Scramble.Lib.Util;
using Scramble.Lib;
using Scramble.Lib.CRIWrapper;

namespace Utage
{
	/// <summary>
	/// スプライトキャッシュ
	/// </summary>
	public class AdvScrambleCacheManager
	{
		/// <summary>
		/// singleton
		/// </summary>
		static private AdvScrambleCacheManager m_instance;

		/// <summary>
		/// スプライトのキャッシュ
		/// </summary>
		private Dictionary<string, Sprite> m_spriteCache;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private AdvScrambleCacheManager()
		{
			m_spriteCache = new Dictionary<string, Sprite>();
		}

		/// <summary>
		/// インスタンスプロパティ
		/// </summary>
		public static AdvScrambleCacheManager Instance
		{
			get
			{
				//インスタンスを返す
				if (m_instance == null)
				{
					// The instance is created on first access to Instance and reused after that.
					m_instance = new AdvScrambleCacheManager() ;
				}

				return m_instance;
			}
		}

		/// <summary>
		/// キャッシュをクリア
		/// </summary>
		public void ClearCache()
		{
			m_spriteCache.Clear();
		}

		/// <summary>
		/// アセットのスプライトキャッシュ追加
		/// </summary>
		/// <param name="assetName"></param>
		/// <param name="tex"></param>
		/// <returns></returns>
		public bool CreateSpriteCache( string assetName, UnityEngine.Texture tex )
		{
			// The first registration for a name wins. A repeat name returns false and keeps the
			// existing sprite.
			if (m_spriteCache.ContainsKey(assetName))
			{
				return false;
			}

			if( tex != null )
			{
				Texture2D cache = tex as Texture2D;
				// The sprite covers the whole texture, with its pivot at the center and 1 pixel
				// per unit.
				m_spriteCache.Add(assetName, UnityEngine.Sprite.Create(cache, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f), 1.0f));
				return true;
			}

			return false;
		}

		/// <summary>
		/// 名前アセットのスプライト取得
		/// </summary>
		/// <param name="assetName">名前</param>
		/// <returns></returns>
		public Sprite GetSprite(string assetName)
		{
			Sprite sprite = null;
			// A cached sprite takes priority over AssetManager for the same name.
			if(m_spriteCache.TryGetValue(assetName , out sprite))
			{
				return sprite;
			}

			return AssetManager.Instance.GetAssetSprite(assetName);
		}
	}
}
