/*
 * One name/value row of quest details. Setup writes the name and, when a value text is attached,
 * the value. The nested Value struct carries each pair from scene code to the plates. The cached
 * GameObject and Transform are set in Awake, or on first read if still empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.SelectDeck
{
    public class QuestDetailDataText : MonoBehaviour
    {
        [SerializeField]
        private Text m_nameText;

        [SerializeField]
        private Text m_valueText;

        private GameObject m_cachedGameObject;
        public GameObject cachedGameObject {
            get {
                if (m_cachedGameObject == null) {
                    m_cachedGameObject = gameObject;
                }
                return m_cachedGameObject;
            }
        }

        private Transform m_cachedTransform;
        public Transform cachedTransform {
            get {
                if (m_cachedTransform == null) {
                    m_cachedTransform = transform;
                }
                return m_cachedTransform;
            }
        }

        void Awake() {
            m_cachedGameObject = gameObject;
            m_cachedTransform = transform;
        }

        // Use this for initialization
        void Start() {
        }

        public void Setup(string _name, string _value) {

            m_nameText.text = _name;

            // A row without a value text shows only the name, and the passed value is ignored.
            if (m_valueText == null) {
                return;
            }

            // Null and empty values both clear the text, so a name-only Value leaves the value
            // field blank.
            if (string.IsNullOrEmpty(_value)) {
                m_valueText.text = string.Empty;
            } else {
                m_valueText.text = _value;
            }

        }

        public struct Value {
            public string name;
            public string value;

            /// <summary>
            /// 値指定コンストラクタ
            /// </summary>
            /// <param name="_name"></param>
            /// <param name="_value">いらない場合はstring.Emptyで</param>
            public Value(string _name, string _value) {
                name = _name;
                value = _value;
            }

            /// <summary>
            /// 値未指定コンストラクタ
            /// </summary>
            /// <param name="_name"></param>
            public Value(string _name) {
                // The battle deck scene uses this form for its two mode heading rows.
                name = _name;
                value = string.Empty;
            }
        }
    }
}
