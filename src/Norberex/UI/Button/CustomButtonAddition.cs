/*
 * Relays a button's lifecycle and pointer events to every AbstractCustomButtonOption component on
 * the same GameObject. Start collects the options, gives each one the Button's target graphic, and
 * starts it. After that, Update and the five pointer handlers forward each call to all options in
 * the order GetComponents returned them. The options only ever receive forwarded calls from here.
 */
using Norberex.UI.Button;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Norberex.UI.Button
{
    /// <summary>
    ///  Button の追加処理
    /// </summary>
    public class CustomButtonAddition : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        private UnityEngine.UI.Button m_button;
        /// <summary>
        /// The Button is fetched on first use and cached. The lookup repeats only while the cached
        /// value is null.
        /// </summary>
        private UnityEngine.UI.Button button
        {
            get
            {
                if(m_button == null)
                {
                    m_button = gameObject.GetComponent<UnityEngine.UI.Button>();
                }
                return m_button;
            }
        }

        // 追加する機能
        private AbstractCustomButtonOption[] m_options;

        void Start()
        {
            m_options = gameObject.GetComponents<AbstractCustomButtonOption>();
            // Without a Button, the options are still collected but never receive a graphic or a
            // start call. Update and the pointer handlers still forward to them.
            if(button == null)
            {
                return;
            }
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].targetGraphic = button.targetGraphic;
                m_options[k].StartButtonObject();
            }
        }

        // Update is called once per frame
        void Update()
        {
            // m_options is filled in Start, which Unity runs before this object's first Update.
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].UpdateButtonObject();
            }
        }
        
        /// <summary>
        /// Every option receives the same event data, and a later option runs even after an earlier
        /// one has reacted.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].OnPointerDown(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].OnPointerUp(eventData);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].OnPointerEnter(eventData);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].OnPointerExit(eventData);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            for(int k = 0;k < m_options.Length;k++)
            {
                m_options[k].OnPointerClick(eventData);
            }
        }
    }
}
