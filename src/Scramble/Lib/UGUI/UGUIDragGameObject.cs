/*
 * Moves its GameObject to follow a pointer drag. It converts the pointer's screen position into
 * world space with a camera and copies the X and/or Y of that point, optionally clamped between
 * two marker Transforms. The EventSystem drives the three drag interfaces: OnDrag moves the object
 * first and then reports the new world position, while begin and end only report the current
 * position. One callback can be stored per event, and each setter replaces the previous one.
 */
using UnityEngine ;
using UnityEngine.EventSystems ;
using UnityEngine.Events ;

namespace Scramble.Lib.UGUI
{
    /// <summary>
    /// ドラッグで移動できるゲームオブジェクト
    /// </summary>
    public class UGUIDragGameObject : MonoBehaviour ,
        IDragHandler ,
        IBeginDragHandler ,
        IEndDragHandler
    {
        //---------------------------------------------------
        //  ドラッグの移動はどの軸を使って行うのか？
        [SerializeField]
        private bool m_moveX = true ;
        [SerializeField]
        private bool m_moveY = true ;


        //---------------------------------------------------
        //  移動範囲を制限するか？
        [SerializeField]
        private bool m_isUseDragRange ;

        //移動範囲最小
        [SerializeField]
        private Transform m_dragRangeMin ;

        //移動範囲最大
        [SerializeField]
        private Transform m_dragRangeMax ;


        //---------------------------------------------------
        //  移動計算処理で使用するカメラ（移動オブジェクトがPerspectiveカメラを使った場合、移動量が適切ではないので）
        [SerializeField]
        private Camera m_usedCamera ;


        /// <summary>
        /// Screen-space offsets in pixels, added to the pointer position before conversion so the
        /// object can sit away from the finger. For example, an offset Y of 100 places it 100
        /// pixels above the touch point.
        /// </summary>
        [SerializeField]
        private float m_TouchOffsetX;
        [SerializeField]
        private float m_TouchOffsetY;


        private Vector2 m_pointer ;

        private UnityAction<Vector2> m_callbackDrag ;
        private UnityAction<Vector2> m_callbackDragBegin ;
        private UnityAction<Vector2> m_callbackDragEnd ;



        public Camera UsedCamera{
            get{
                return m_usedCamera ;
            }
        }
        /// <summary>
        /// ドラッグ中に呼ばれる処理を登録
        /// </summary>
        /// <param name="callback"></param>
        public void SetCallbackDrag( UnityAction<Vector2> callback ) {
            m_callbackDrag = callback ;
        }

        /// <summary>
        /// ドラッグ開始時に呼ばれる処理を登録
        /// </summary>
        /// <param name="callback"></param>
        public void SetCallbackDragBegin( UnityAction<Vector2> callback ) {
            m_callbackDragBegin = callback ;
        }

        /// <summary>
        /// ドラッグ終了時に呼ばれる処理を登録
        /// </summary>
        /// <param name="callback"></param>
        public void SetCallbackDragEnd( UnityAction<Vector2> callback ) {
            m_callbackDragEnd = callback ;
        }


        /// <summary>
        /// ドラッグ実行時に呼ばれる処理
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnDrag( PointerEventData pointerEventData ) {

            // MoveToPoint is public, so it can also be called with any screen position outside a
            // drag.
            MoveToPoint( pointerEventData.position ) ;




            if( m_callbackDrag == null ) {
                return ;
            }

            m_callbackDrag( this.transform.position );
        }


        public void MoveToPoint(Vector3 screenPoistion)
        {
            // Each offset is added to its own axis of the touch point.
            screenPoistion.x +=m_TouchOffsetX;
 
            screenPoistion.y +=m_TouchOffsetY ;


            Vector3   movePosition  = this.transform.position ;

            // When no camera is assigned, Camera.main is looked up and stored in the serialized
            // field, so later changes to the main camera are not picked up.
            if( m_usedCamera == null ) {
                m_usedCamera = Camera.main ;
            }
            // The pointer position arrives with a Z of zero, and ScreenToWorldPoint treats Z as
            // the distance in front of the camera, so the result lies in the camera's own plane.
            // With an orthographic camera its X and Y still track the pointer exactly.
            Vector3   worldPointInPlane = m_usedCamera.ScreenToWorldPoint( screenPoistion  ) ;

            //移動計算
            if( m_moveX ) {
                // Only the enabled axes are overwritten, and Z is always left as it was, so the
                // object keeps its depth.
                movePosition.x = worldPointInPlane.x ;
            }
            if( m_moveY ) {
                movePosition.y = worldPointInPlane.y ;
            }

            //移動範囲でクランプ制限する
            if( m_isUseDragRange ) {
                // Both markers must be assigned while clamping is on; their world X and Y form the
                // allowed rectangle, and Z is not clamped. For example, with min (-2,-1) and max
                // (2,1), a target of (3,0.5) becomes (2,0.5).
                Vector3     posMin  = m_dragRangeMin.position ;
                Vector3     posMax  = m_dragRangeMax.position ;

                //下（左）限界
                if( posMin.x > movePosition.x ) {
                    movePosition.x  = posMin.x ;
                }
                if( posMin.y > movePosition.y ) {
                    movePosition.y  = posMin.y ;
                }

                //上（右）限界
                if( posMax.x < movePosition.x ) {
                    movePosition.x  = posMax.x ;
                }
                if( posMax.y < movePosition.y ) {
                    movePosition.y  = posMax.y ;
                }
            }

            //移動結果を反映
            this.transform.position = movePosition ;
        }


        /// <summary>
        /// ドラッグ開始時に呼ばれるイベント
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnBeginDrag( PointerEventData pointerEventData ) {

            if( m_callbackDragBegin == null ) {
                return ;
            }

            m_callbackDragBegin( this.transform.position );
        }

        /// <summary>
        /// ドラッグ終了時に呼ばれるイベント
        /// </summary>
        /// <param name="pointerEventData"></param>
        public void OnEndDrag( PointerEventData pointerEventData ) {

            if( m_callbackDragEnd == null ) {
                return ;
            }

            m_callbackDragEnd( this.transform.position );
        }
    }
}
