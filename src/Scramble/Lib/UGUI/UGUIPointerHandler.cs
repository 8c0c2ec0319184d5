/*
 * Relays uGUI pointer down, up and click events on its GameObject to one optional listener each,
 * passing the PointerEventData through unchanged. Each registration method overwrites the stored
 * listener, so only the latest one per event is called, and passing null turns that event off.
 * Events with no listener are ignored.
 */
using UnityEngine ;
using UnityEngine.UI ;
using UnityEngine.EventSystems ;
using UnityEngine.Events ;

namespace Scramble.Lib.UGUI
{
    /// <summary>
    /// uGUI用のポインタイベントハンドラ
    /// </summary>
    public class UGUIPointerHandler : MonoBehaviour ,
        IPointerDownHandler , 
        IPointerUpHandler , 
        IPointerClickHandler 
    {

        //ボタン押下リスナー
        private UnityAction<PointerEventData> m_pointerDownListener ;

        //ボタンリリースリスナー
        private UnityAction<PointerEventData> m_pointerUpListener ;

        //ボタンクリックリスナー
        private UnityAction<PointerEventData> m_pointerClickListener ;




        //追加
        public void AddListenerPointerDown( UnityAction<PointerEventData> listener ) {
            m_pointerDownListener = listener ;
        }
        public void AddListenerPointerUp( UnityAction<PointerEventData> listener ) {
            m_pointerUpListener = listener ;
        }
        /// <summary>
        /// In uGUI a click is only delivered when the pointer is released over the same object it
        /// was pressed on, so this listener can stay silent even after down and up both fired.
        /// </summary>
        public void AddListenerPointerClick( UnityAction<PointerEventData> listener ) {
            m_pointerClickListener = listener ;
        }

        /// <summary>
        /// ボタンが押下された
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnPointerDown( PointerEventData pointerEventData ) {
            // Listeners run synchronously inside the EventSystem's dispatch of this event.
            if( m_pointerDownListener != null ) {
                m_pointerDownListener( pointerEventData ) ;
            }
        }
        /// <summary>
        /// ボタンがリリースされた
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnPointerUp( PointerEventData pointerEventData ) {
            if( m_pointerUpListener != null ) {
                m_pointerUpListener( pointerEventData ) ;
            }
        }
        /// <summary>
        /// ボタンがクリックされた
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnPointerClick( PointerEventData pointerEventData ) {
            if( m_pointerClickListener != null ) {
                m_pointerClickListener( pointerEventData ) ;
            }
        }

    }
}
