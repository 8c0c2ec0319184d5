/*
 * Shows a damage string in a label and places itself by setting its RectTransform's local
 * position, both through references assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;

namespace Scramble.InGame.View {
    /// <summary>
    /// Debug：ダメージ表示に関する処理
    /// </summary>
	public class DebugDamageLogView : MonoBehaviour {

        [SerializeField]
        private Text m_damageText;
        [SerializeField]
        private RectTransform m_rectTrasnform;

        public DebugDamageLogView () {
        }

        public void SetDamage(string damage) {
            m_damageText.text = damage;
        }

        /// <summary>
        /// pos is taken relative to the parent transform, not as a screen or world coordinate.
        /// </summary>
        public void SetRectTransform(Vector3 pos) {
            m_rectTrasnform.localPosition = pos;
        }
	}
}
