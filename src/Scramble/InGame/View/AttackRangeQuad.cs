/*
 * Places the four corner joints of a rectangle centred on this object's origin, in the local X–Z
 * plane at zero height, so the shape attached to them spans the given width and height.
 */
using UnityEngine;

namespace  Scramble.InGame.View
{
	public class AttackRangeQuad : MonoBehaviour {
		[SerializeField]
		private GameObject m_LeftUpJoint;
		[SerializeField]
		private GameObject m_RightUpJoint;
		[SerializeField]
		private GameObject m_LeftDownJoint;
		[SerializeField]
		private GameObject m_RightDownJoint;

        /// <summary>
        /// Example: width 4 and height 2 put the left-up joint at (-2, 0, 1) and the right-down
        /// joint at (2, 0, -1).
        /// </summary>
        public void SetJoint(float width, float height)
        {
            m_LeftUpJoint.transform.localPosition = new Vector3(-(width * 0.5f), 0.0f, height * 0.5f);
            m_LeftDownJoint.transform.localPosition = new Vector3(-(width * 0.5f), 0.0f, -(height * 0.5f));
            m_RightUpJoint.transform.localPosition = new Vector3((width * 0.5f), 0.0f, height * 0.5f);
            m_RightDownJoint.transform.localPosition = new Vector3((width * 0.5f), 0.0f, -(height * 0.5f));
        }
	}
}
