using UnityEngine;
using System.Collections.Generic;

namespace Scramble.Game.Common
{
	/// <summary>
	/// BackEventリスナーレイヤーリスト
	/// レイヤーの並び。
	/// 例. "Global" "System" "Tutorial" "Map" "UI"
	/// </summary>
	public class BackEventListenerLayerList : ScriptableObject
	{
		[HideInInspector]
		public List<string> layers;
	
		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <returns>The index.</returns>
		/// <param name="key">Key.</param>
		public int GetIndex(string key)
		{
			// Returns -1 when the key is absent; callers must handle that.
			return layers.IndexOf(key);
		}

	}
}
