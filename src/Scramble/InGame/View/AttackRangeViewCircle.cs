/*
 * Sizes a circular range marker through one blend shape weight, places it just above the ground
 * plane, and shows it.
 */
using UnityEngine;

namespace Scramble.InGame.View
{
	public class AttackRangeViewCircle : MonoBehaviour {
		public void SetRange(Vector2 pos, float size) {
			// The range is scaled by ten and capped at 100: size 4.5 gives weight 45, while size
			// 12 gives 120, which is held at 100.
			size *= 10;
			SkinnedMeshRenderer renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
			int index = renderer.sharedMesh.GetBlendShapeIndex("blendShape1.scalex20");
			
            
			if(size > 100) size = 100;
			
			renderer.SetBlendShapeWeight(index, size);
			
			transform.localPosition = new Vector3(pos.x,0.04f,pos.y);
			gameObject.SetActive(true);
		}
    }
}
