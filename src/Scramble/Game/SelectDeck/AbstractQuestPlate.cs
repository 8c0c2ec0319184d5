/*
 * Base class for quest information plates. Setup fills a serialized list of name/value rows from
 * an array of values and hides the rows left over. Subclasses either use it as is or override
 * Setup. The cached GameObject and Transform are set in Awake, and also on first read if still
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;

namespace Scramble.Game.SelectDeck
{
    public class AbstractQuestPlate : MonoBehaviour
    {
        [SerializeField]
        private List<QuestDetailDataText> dataTexts;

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

        /// <summary>
        /// クエスト情報の更新
        /// </summary>
        /// <param name="values"></param>
        public virtual void Setup(QuestDetailDataText.Value[] values) {
            // Values beyond the row count are dropped. With 5 rows and 3 values, rows 0–2 are
            // filled and rows 3–4 are deactivated.
            int i = 0;
            foreach (QuestDetailDataText.Value value in values) {
                if (i < dataTexts.Count) {
                    dataTexts[i].Setup(value.name, value.value);
                } else {
                    break;
                }
                i++;
            }

            // Starts where the first loop stopped, so i already equals the number of rows filled.
            for (; i < dataTexts.Count; i++) {
                dataTexts[i].cachedGameObject.SetActive(false);
            }


        }
    }
}
