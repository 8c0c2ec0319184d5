using UnityEngine ;


namespace Scramble.Lib.Util
{

    /// <summary>
    /// 算出補助
    /// </summary>
    public class MathUtil
    {

        /// <summary>
        /// 指定した範囲でループさせる
        /// </summary>
        /// <param name="now"></param>
        /// <param name="offset"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        public static int Loop( int now , int offset , int max ) 
        {
            int ret = 0 ; 
            if( offset > 0 ) {
                // Only the result of offset plus max is kept, so an offset of -max or less, or a
                // negative now, can give a negative result. For example, now 4, offset -1 and max
                // 5 gives 8 % 5 = 3; offset 0 takes this branch and returns now % max.
                ret = ( now + offset ) % max ;
            } else {
                ret = ( now + ( max + offset ) ) % max ;
            }
            // A max of 0 throws DivideByZeroException.
            return ret ;
        }

    }
}
