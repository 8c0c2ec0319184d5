/*
 * Sizes and shows a rectangular range marker. It moves four corner joints to half the width and
 * height on each side of the centre, then lifts the object to a fixed height above the ground at
 * the given X–Z offset and activates it.
 */
using UnityEngine;

namespace Scramble.InGame.View
{
    public class AttackRangeViewQuad : MonoBehaviour {

		[SerializeField]
		private GameObject m_LeftUpJoint;
		[SerializeField]
		private GameObject m_RightUpJoint;
		[SerializeField]
		private GameObject m_LeftDownJoint;
		[SerializeField]
		private GameObject m_RightDownJoint;

        public void SetRange(Vector2 pos, float width, float height)
        {
            // SetJoint is private, so it is reached through this object's own AttackRangeViewQuad
            // component.
            var quad = gameObject.GetComponent<AttackRangeViewQuad>();
            quad.SetJoint(width, height);
			transform.localPosition = new Vector3(pos.x, 0.04f, pos.y);
			gameObject.SetActive(true);
		}
		private void SetJoint(float width, float height)
        {
			// Example: width 3 and height 5 put the joints at x = ±1.5 and z = ±2.5, with y = 0.
			m_LeftUpJoint.transform.localPosition = new Vector3(-(width * 0.5f), 0.0f, height * 0.5f);
			m_LeftDownJoint.transform.localPosition = new Vector3(-(width * 0.5f), 0.0f, -(height * 0.5f));
			m_RightUpJoint.transform.localPosition = new Vector3((width * 0.5f), 0.0f, height * 0.5f);
			m_RightDownJoint.transform.localPosition = new Vector3((width * 0.5f), 0.0f, -(height * 0.5f));
		}
	}
}
