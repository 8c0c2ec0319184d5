/*
 * A singleton panel that starts hidden. Awake registers the first instance, reports any duplicate,
 * deactivates the object, and makes both the cancel and the decide button hide it again. Each
 * Setup method only activates the object.
 */
namespace Scramble.Game.World.Common.Ticket
{
    using UnityEngine;
    using UnityEngine.UI;

    public class Menu_QuestTicket : MonoBehaviour
    {
        [SerializeField]
        private Button m_cancelBtn;
        [SerializeField]
        private Button m_decideBtn;

        /// <summary>
        /// Set in Awake by the first instance and cleared in OnDestroy only if it still points to
        /// this one.
        /// </summary>
        private static Menu_QuestTicket m_instance;
        public static Menu_QuestTicket Instance
        {
            get
            {
                return m_instance;
            }
        }

        public void Setup_StoryQuest(int detailId)
        {
            this.gameObject.SetActive(true);
        }

        public void Setup_SubQuest(int questId)
        {
            this.gameObject.SetActive(true);
        }
        
        public void Setup_EventQuest(int questId)
        {
            this.gameObject.SetActive(true);
        }

        private void Awake()
        {
            if (m_instance != null)
            {
                // A duplicate returns before registering or wiring its buttons, so it stays active
                // with no button listeners.
                SingletonError.MultipleError(this, true);
                return;
            }
            m_instance = this;
            this.gameObject.SetActive(false);

            m_cancelBtn.onClick.AddListener(() =>
            {
                this.gameObject.SetActive(false);
            });

            m_decideBtn.onClick.AddListener(() =>
            {
                this.gameObject.SetActive(false);
            });
        }

        void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }
    }
}
