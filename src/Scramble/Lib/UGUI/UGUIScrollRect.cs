/*
 * Extends the uGUI ScrollRect so that a drag can be told apart from a tap, and lets buttons inside
 * the list keep working while the list is dragged. UGUIScrollRect sums the pointer distance over a
 * drag. At drag end it raises onClicked when the total is under m_maxDistance, then onDragEnd; it
 * also raises onDragStart and onDragging, and it can suppress its own scrolling.
 * UGUIScrollRectRaycastGuarder subscribes to those four events in Setup. When a drag starts on one
 * of its listed raycast targets, it locks scrolling and forwards press, release and click to the
 * matching Button. Add re-parents a list item into the content and calls Setup on any guarder the
 * item carries.
 */
using UnityEngine ;
using UnityEngine.UI ;
using UnityEngine.Events ;
using UnityEngine.EventSystems ;

using Scramble.Lib.Util;


namespace Scramble.Lib.UGUI
{

    /// <summary>
    /// 独自生成の ScrollRect用の EventType
    /// </summary>
    public class UGUIScrollRectEvent : UnityEvent<PointerEventData> { }



    /// <summary>
    /// uGUI用 Drag times Raycast gurader
    /// </summary>
    public class UGUIScrollRectRaycastGuarder : MonoBehaviour
    {

        /// <summary>
        /// Pairs the object hit by the raycast with the Button that should react to it; the two can
        /// be different objects.
        /// </summary>
        [System.Serializable]
        private class Target
        {
            [SerializeField]
            public GameObject m_raycastTarget ;

            [SerializeField]
            public Button m_button ;
        }


        [SerializeField]
        private Target[] m_targets ;


        UGUIScrollRect m_rect ;



        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="rect"></param>
        public void Setup( UGUIScrollRect rect )
        {
            // Setup only adds listeners, and UnityEvent.AddListener does not skip duplicates, so
            // each call registers every handler again.
            m_rect = rect ;
            if( m_rect == null ) {
                return ;
            }

            //クリック時はボタンのクリックを実行する
            m_rect.onClicked.AddListener( this.OnClicked ) ;

            //ドラッグ開始時はスクロールを停止させる
            m_rect.onDragStart.AddListener( this.OnDragStart ) ;

            //ドラッグ終了時はスクロールを復帰させる
            m_rect.onDragEnd.AddListener( this.OnDragEnd ) ;


            //タップ時処理を無効にさせる
            m_rect.onDragging.AddListener( this.OnDragging ) ;
        }


        /// <summary>
        /// ドラッグ中の挙動
        /// </summary>
        /// <param name="eventData"></param>
        private void OnDragging( PointerEventData eventData )
        {

            // Every handler finds the target from the raycast made when the pointer was pressed,
            // so the same Target is found for the whole drag even after the pointer leaves the
            // button.
            Target  target = GetNowEventTarget( eventData ) ;
            if( target == null ) {
                return ;
            }

            //ドラッグ中はボタンの押下状態を維持する
            target.m_button.OnPointerDown( eventData ) ;
        }


        /// <summary>
        /// ドラッグ開始時の挙動
        /// </summary>
        /// <param name="eventData"></param>
        private void OnDragStart( PointerEventData eventData )
        {
            // Only drags that start on a listed target lock scrolling; drags that begin elsewhere
            // scroll normally.
            Target  target = GetNowEventTarget( eventData ) ;
            if( target == null ) {
                return ;
            }

            //ScrollRect のスクロールを停止させる
            m_rect.SetEnableScroll( false ) ;
        }


        /// <summary>
        /// ドラッグ終了時の挙動
        /// </summary>
        /// <param name="eventData"></param>
        private void OnDragEnd( PointerEventData eventData )
        {
            Target  target = GetNowEventTarget( eventData ) ;
            if( target == null ) {
                return ;
            }

            //ScrollRect でスクロールさせちゃう
            m_rect.SetEnableScroll( true ) ;

            //また、ボタンを操作できるように
            target.m_button.OnPointerUp( eventData ) ;
        }


        /// <summary>
        /// クリック時の挙動
        /// </summary>
        /// <param name="eventData"></param>
        private void OnClicked( PointerEventData eventData )
        {
            Target  target = GetNowEventTarget( eventData ) ;
            if( target == null ) {
                return ;
            }

            // UGUIScrollRect.OnEndDrag raises onClicked before onDragEnd, so the Button receives
            // this click before OnDragEnd sends it pointer-up and turns scrolling back on.
            target.m_button.OnPointerClick( eventData ) ;
        }
        

        /// <summary>
        /// 現在のボタンを取得する
        /// </summary>
        /// <param name="eventData"></param>
        /// <returns></returns>
        private Target GetNowEventTarget( PointerEventData eventData )
        {
            //ゲームオブジェクト保持型はわかっているので
            GameObject raycastObj = eventData.pointerPressRaycast.gameObject ;
            // Linear search by reference. The first entry whose raycast object matches wins, and
            // null is returned when the press hit nothing in the list.
            for( int i = 0 ; i < m_targets.Length ; i++ ) {
                if (raycastObj == m_targets[i].m_raycastTarget) {
                    return m_targets[i] ;
                }
            }

            //ぬるぽ返却
            return null ;
        }
    }


    /// <summary>
    /// uGUI用 ScrollRect
    /// </summary>
    public class UGUIScrollRect : ScrollRect
    {
        /// <summary>
        /// クリック時に発火するイベント
        /// </summary>
        public UGUIScrollRectEvent      onClicked       = new UGUIScrollRectEvent( ) ;

        /// <summary>
        /// ドラッグ開始時に発火するイベント
        /// </summary>
        public UGUIScrollRectEvent      onDragStart     = new UGUIScrollRectEvent( ) ;

        /// <summary>
        /// ドラッグ終了時に発火するイベント
        /// </summary>
        public UGUIScrollRectEvent      onDragEnd       = new UGUIScrollRectEvent( ) ;

        /// <summary>
        /// ドラッグ中に発火するイベント
        /// </summary>
        public UGUIScrollRectEvent      onDragging      = new UGUIScrollRectEvent( ) ;


        /// <summary>
        /// ドラッグ中にスクロールロック中か？
        /// </summary>
        private bool                    m_isEnableScroll ;

        /// <summary>
        /// スクロール位置リセット
        /// </summary>
        private Vector2?                m_contentResetPosition;

        /// <summary>
        /// ドラッグ中にドラッグの開始地点
        /// </summary>
        private Vector2                 m_draggingStartPosition;

        /// <summary>
        /// スタート地点
        /// </summary>
        private Vector2                 m_startPosition;

        /// <summary>
        /// ドラッグ中の移動量
        /// </summary>
        private float                   m_nowSumDistance ;


        /// <summary>
        /// ドラッグ中の最大移動量 ( このサイズ以下であれば、クリックとみなす )
        /// </summary>
        [SerializeField]
        private float                   m_maxDistance = 50.0f ;



        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Awake( )
        {
            base.Awake( ) ;

            // Each event is recreated if it is null, so the Invoke calls in the drag handlers need
            // no null checks.
            if( onClicked == null ) {
                onClicked = new UGUIScrollRectEvent( ) ;
            }
            if( onDragStart == null ) {
                onDragStart = new UGUIScrollRectEvent( ) ;
            }
            if( onDragEnd == null ) {
                onDragEnd = new UGUIScrollRectEvent( ) ;
            }
            if( onDragging == null ) {
                onDragging = new UGUIScrollRectEvent( ) ;
            }

            m_isEnableScroll            = true ;
            m_draggingStartPosition     = Vector2.zero ;
        }


        protected override void Start( )
        {
            base.Start( ) ;

            // The content position at Start is where ResetPosition returns to; SetPosition can
            // later replace its Y.
            m_startPosition = content.anchoredPosition ;
            
        }

        /// <summary>
        /// ドラッグ中にスクロールロック中か？
        /// </summary>
        /// <returns></returns>
        public bool IsEnableScroll( ) {
            return m_isEnableScroll ; 
        }

        /// <summary>
        /// スクロール有効切り替え
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetEnableScroll( bool isEnable ) {
            m_isEnableScroll = isEnable ;
        }

        public override void OnDrag( PointerEventData eventData ) {
            //スクロールロック中なら 親の処理を呼ばないようにする
            if( m_isEnableScroll ) {
                // While scrolling is locked the base drag handling is skipped and the content does
                // not move, but onDragging still fires and the distance is still added up.
                base.OnDrag( eventData ) ;
            }

            //移動量情報
            onDragging.Invoke( eventData ) ;


            // Zero marks "no previous position": the current position is used instead, so the
            // first segment counts as zero rather than the distance from the screen origin.
            if( m_draggingStartPosition == Vector2.zero ) {
                m_draggingStartPosition = eventData.position ;
            }
            // Distance is added up per segment along the pointer path, not measured from start to
            // end. Moving 30 pixels right and 30 back gives 60, which is not under the default 50,
            // so that drag is not treated as a click.
            float   distance    = Vector2.Distance( m_draggingStartPosition , eventData.position ) ;
            m_draggingStartPosition  = eventData.position ;

            //トータルの移動距離
            m_nowSumDistance    += distance ;
        }


        /// <summary>
        /// 登録
        /// </summary>
        /// <param name="obj"></param>
        public void Add( GameObject obj ) {
            if( obj == null ) return ;

            var guarder = obj.GetComponent<UGUIScrollRectRaycastGuarder>( ) ;
            if( guarder != null ) {
                guarder.Setup( this ) ;
            }

            // The content position at the first Add is kept and reused for every later Add, so
            // each added item puts the list back at that same spot.
            if( !m_contentResetPosition.HasValue ) {
                m_contentResetPosition = this.content.anchoredPosition ;
            }

            // Parents obj directly under content with zero local position, unit scale and identity
            // rotation, stops inertia, then restores the saved content position.
            Scramble.Lib.Util.UGUIUtil.BindScrollList(
		this , 
                obj.transform , 
                m_contentResetPosition.Value ) ;
        }


        /// <summary>
        /// ポジションリセット
        /// </summary>
        public void ResetPosition( ) {
            StopMovement( ) ;

            //位置をリセットする
            if( this.content != null ) {
                this.content.anchoredPosition = m_startPosition ;
            }
        }


        /// <summary>
        /// スタートポジションをセットする
        /// </summary>
        /// <param name="positionY"></param>
        public void SetPosition( float positionY ) {
            //位置を更新する
            Vector2     pos = m_startPosition ;
            // Only Y is replaced and the stored X is kept. The content does not move now; the new
            // value takes effect on the next ResetPosition.
            pos.y = positionY ;
            m_startPosition = pos ;
        }




        /// <summary>
        /// Drag開始時
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnBeginDrag( PointerEventData eventData ) {
            base.OnBeginDrag( eventData ) ;

            //最初のドラッグ地点を記録する
            m_draggingStartPosition = eventData.position ;

            onDragStart.Invoke( eventData ) ;

            m_nowSumDistance = 0.0f ;
        }


        /// <summary>
        /// Drag終了時
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnEndDrag( PointerEventData eventData ) {
            base.OnEndDrag( eventData ) ;

            // PointerEventData.position is in screen pixels, so with the default of 50 a 40-pixel
            // drag raises onClicked and a 60-pixel one does not. A plain tap never reaches this
            // method, because uGUI only calls OnEndDrag after a drag has begun.
            if( m_nowSumDistance < m_maxDistance ) {
                onClicked.Invoke( eventData ) ;
            }

            onDragEnd.Invoke( eventData ) ;

            m_nowSumDistance = 0.0f ;
            m_draggingStartPosition = Vector2.zero ;
        }

    }

}
