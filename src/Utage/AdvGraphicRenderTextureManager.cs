/*
 * Gives each new render texture space its own height under this object, reusing the list slot of a
 * destroyed space so active spaces stay apart.
 */
using System.Collections.Generic;
using UnityEngine;
using UtageExtensions;

namespace Utage
{
	//リアルタイムのレンダーテクスチャを作成するのに使用するエリアの管理
	[AddComponentMenu("Utage/ADV/GraphicRenderTextureManager")]
	public class AdvGraphicRenderTextureManager : MonoBehaviour
	{
		//RenderTexture用に使用するエリアの間隔
		public float offset = 10000;

		//リアルタイムレンダー用のオブジェクトのリスト
		List<AdvRenderTextureSpace> spaceList = new List<AdvRenderTextureSpace>();

		//現在未使用の場所で、新規のレンダーテクスチャが作成できるスペースを取得
		internal AdvRenderTextureSpace CreateSpace()
		{
			//エリアを作成
			AdvRenderTextureSpace space = transform.AddChildGameObjectComponent<AdvRenderTextureSpace>("RenderTextureSpace");

			//リストをチェックして、破棄済みのオブジェクトがあれば、そのインデックスにそのオブジェクトをいれる
			int index = 0;
			// Destroyed Unity objects compare equal to null, so this finds slots freed by
			// destroyed spaces.
			for (; index < spaceList.Count; index++)
			{
				if (spaceList[index] == null)
				{
					spaceList[index] = space;
					break;
				}
			}

			//空きがなかった場合、リストの末尾に追加する
			if (index >= spaceList.Count)
			{
				spaceList.Add(space);
			}

			//場所をずらす
			space.transform.localPosition = new Vector3(0, (index + 1) * offset, 0);
			return space;
		}
	}
}
