using UnityEngine ;



namespace Scramble.Lib.Util
{
    /// <summary>
    /// MemoryUtil
    /// </summary>
    public class MemoryUtil
    {

        /// <summary>
        /// Deep Copy
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static T DeepCopy<T>( T target )
        {
            // JsonUtility copies only fields it can serialize; others come back at their defaults.
            // It does not produce a UnityEngine.Object.
            string serialized = JsonUtility.ToJson( target ) ;
            return JsonUtility.FromJson<T>( serialized ) ;
        }



        /// <summary>
        /// 型を問わない Deep Copy
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static object DeepCopy( object target )
        {
            if( target == null ) {
                return null ;
            }

            string serialized = JsonUtility.ToJson( target ) ;
            // The runtime type is used, so a subclass is copied as the subclass rather than as the
            // declared type.
            return JsonUtility.FromJson( serialized , target.GetType( ) ) ;
        }
    }
}
