/*
 * Tests whether a world point lies outside a camera's view, using viewport coordinates in which
 * the visible area spans 0 to 1 on each axis.
 */
using UnityEngine ;


namespace Scramble.Lib.Util
{

    /// <summary>
    /// カメラユーティリティ
    /// </summary>
    public class CameraUtil
    {

        /// <summary>
        /// 画面外か？
        /// </summary>
        /// <param name="cam"></param>
        /// <param name="pos"></param>
        /// <param name="xMargin"></param>
        /// <param name="yMargin"></param>
        /// <returns></returns>
        public static bool IsOutScreenSimple( Camera cam , Vector3 pos , float xMargin , float yMargin )
        {
            Vector3 w2sPos = cam.WorldToViewportPoint(pos);
            // The margins widen the accepted range on both sides. With an xMargin of 0.1, any X
            // from -0.1 to 1.1 counts as on screen.
            if( w2sPos.x < xMargin * ( -1.0f ) || 1.0f + xMargin < w2sPos.x || w2sPos.y < yMargin * ( -1.0f ) || 1.0f + yMargin < w2sPos.y  )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
