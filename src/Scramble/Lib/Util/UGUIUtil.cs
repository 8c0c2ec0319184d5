using UnityEngine ;
using UnityEngine.UI;



namespace Scramble.Lib.Util
{
    /// <summary>
    /// uGUIユーティリティ
    /// </summary>
    public class UGUIUtil
    {
        /// <summary>
        /// 方向
        /// </summary>
        public enum eDirection
        {
            Up ,
            Down ,
            Left ,
            Right ,
        }


        /// <summary>
        /// 方向システム
        /// </summary>
        [System.Serializable]
        public class HoldAngleInfo
        {
            [SerializeField,Header("つかみ許可角度 基準軸( 上下左右 )")]
            public eDirection   dir ;

            [SerializeField,Header("つかみ許可角度 幅( 軸からの角度幅 0～360° )")]
            public float        angleWidth ;
        }


    
        /// <summary>
        /// ScrollRect の content レイアウトと、 content の位置をリセットする
        /// </summary>
        /// <param name="scrollRect">リストの物</param>
        /// <param name="bindTr">コンテンツにつける</param>
        /// <param name="contentResetPosition">初期ポジション</param>
        public static void BindScrollList( ScrollRect scrollRect , Transform bindTr , Vector3 contentResetPosition )
        {
		// The item goes under content itself; the other overload allows a different parent.
		BindTransform ( scrollRect.content, bindTr ) ;

		// ドラッグ中だった場合も慣性を殺して止まるように
		scrollRect.StopMovement ( ) ;

		// リストの位置が 0,0 では無い場合は、位置をリセットしておく
		scrollRect.content.anchoredPosition = contentResetPosition ;
        }

        /// <summary>
        /// 親のアンカーを指定して、スクロールリスト の content に 子供をセットする
        /// </summary>
        /// <param name="scrollRect">Scroll rect.</param>
        /// <param name="anchor">アンカードロップされる親</param>
        /// <param name="bindTr">つける子</param>
        /// <param name="contentResetPosition">Content reset position.</param>
        public static void BindScrollList( ScrollRect scrollRect , Transform anchor , Transform bindTr , Vector3 contentResetPosition )
        {
            BindTransform( anchor , bindTr ) ;

            // ドラッグ中だった場合も慣性を殺して止まるように
            scrollRect.StopMovement( ) ;

            // リストの位置が 0,0 では無い場合は、位置をリセットしておく
            scrollRect.content.anchoredPosition = contentResetPosition ;
        }

		/// <summary>
		/// トランスフォームをバインドする
		/// </summary>
		/// <param name="parent">バインドする親</param>
		/// <param name="child">バインドされる子</param>
		public static void BindTransform( Transform parent, Transform child )
		{
			// SetParent keeps the world position, so the local values are overwritten right after
			// to place the child at the parent's origin with unit scale and no rotation.
			child.SetParent( parent ) ;

			child.localPosition	= Vector3.zero ;
			child.localScale	= Vector3.one ;

			child.localRotation	= Quaternion.identity ;
		}





        /// <summary>
        /// つかみ許可方向 から値を取得する
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static float GetAngle( Vector3 start , Vector3 end )
        {
            Vector3 diff    = end - start ;
            float   rad     = Mathf.Atan2( diff.y , diff.x ) ;
            float   angle   = rad * Mathf.Rad2Deg ;
            // Atan2 gives -180 to 180, so the result is 0 to 360 and 0 points left: pointing right
            // gives 180, up gives 270, down gives 90.
            angle += 180.0f ;

            return angle ;
        }

        /// <summary>
        /// つかみ許可方向 の無効判定方法
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        public static bool IsHoldAngle( Vector3 start , Vector3 end , HoldAngleInfo[] infos ) 
        {
            float angle = GetAngle( start , end ) ;
            return IsHoldAngle( angle , infos ) ;
        }

        /// <summary>
        /// つかみ許可方向 の無効判定方法
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="infos"></param>
        /// <returns></returns>
        public static bool IsHoldAngle( float angle , HoldAngleInfo[] infos ) 
        {

            // Returns true if any entry matches; an empty array gives false, and a null array
            // throws.
            for( int i = 0 ; i < infos.Length ; i++ ) {

                //有効判定範囲
                if( IsHoldAngleInner( angle , infos[i] ) ) {
                    return true ;
                }
            }
            
            return false ;
        }

        /// <summary>
        /// つかみ許可方向 の内部判定
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private static bool IsHoldAngleInner( float angle , HoldAngleInfo info ) 
        {
            float baseAngle = 0.0f ;
            switch( info.dir ) {
            case UGUIUtil.eDirection.Up   : baseAngle = 270.0f ; break ;
            case UGUIUtil.eDirection.Down : baseAngle =  90.0f ; break ;
            case UGUIUtil.eDirection.Left : baseAngle =   0.0f ; break ;
            // These bases follow GetAngle's shifted range, where Left is 0.
            case UGUIUtil.eDirection.Right: baseAngle = 180.0f ; break ;
            }

            
            float halfWidth = info.angleWidth * 0.5f ;
            float minAngle = baseAngle - halfWidth ;
            float maxAngle = baseAngle + halfWidth ;

            // Both bounds are exclusive and the comparison wraps at 0/360. For Left with width 40 the
            // range is -20 to 20, so angles just above 0 and just below 360 both match.
            float delta = Mathf.DeltaAngle( baseAngle , angle ) ;
            return ( maxAngle > baseAngle + delta && baseAngle + delta > minAngle ) ;
        }





    }


}
