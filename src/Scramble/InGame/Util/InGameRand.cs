/*
 * Provides a random sequence for in-game use that is kept apart from UnityEngine.Random's global
 * sequence. A Start method seeds Unity's generator, stores the resulting state and restores the
 * caller's global state. Each Range call swaps the stored state in, draws one value, saves the
 * advanced state and puts the global state back. Range calls therefore continue from the most
 * recent Start call, and equal seeds give the same draws in the same order.
 */
using UnityEngine;

namespace Scramble.InGame.Util
{
    /// <summary>
    /// インゲーム専用乱数
    /// </summary>
    public static class InGameRand
    {
        //--------------------------------------
        //. declaration
        //--------------------------------------
        private const int INT_DIGIT_LENGTH = 9;


        //--------------------------------------
        //. public property
        //--------------------------------------


        //--------------------------------------
        //. private property
        //--------------------------------------
        static private UnityEngine.Random.State m_inGameRandomState;
        /// <summary>
        /// Holds the last seed passed to StartWithSeedInt. Draws do not advance it, so GetSeed
        /// always reports the starting seed.
        /// </summary>
        static private int m_seed = 0;
        //--------------------------------------
        //. public method
        //--------------------------------------

        static public int GetSeed()
        {
            return m_seed;
        }
        static public void StartWithSeedInt(int seed)
        {
            // 現在の乱数状態を保持
            // ※インゲームのみで使いたいので
            UnityEngine.Random.State state = UnityEngine.Random.state;

            // 乱数を初期化し、状態をインゲームのものに変更
            UnityEngine.Random.InitState(seed);

            // インゲームの状態を保持しておき
            m_seed = seed;
            // Captured right after InitState, so it is the very start of the sequence for this
            // seed.
            m_inGameRandomState = UnityEngine.Random.state;

            // 現在の乱数状態を戻す
            UnityEngine.Random.state = state;
        }


        /// <summary>
        /// 乱数開始
        /// </summary>
        /// <param name="roomId"></param>
        static public void StartRandWithRoomId(string roomId)
        {
            roomId = roomId.Replace("-", string.Empty); // ハイフンを削除
            // Example: "AB-12-3456789012" loses its hyphens to give "AB123456789012", whose last
            // nine characters "456789012" parse to 456789012. Nine digits always fit an int, but a
            // string shorter than nine characters makes Substring throw and non-digits make
            // int.Parse throw.
            int seed = int.Parse(roomId.Substring(roomId.Length - INT_DIGIT_LENGTH, INT_DIGIT_LENGTH));

            StartWithSeedInt(seed);
        }


        /// <summary>
        /// 乱数開始 自動 ローカルでの乱数生成に使用する
        /// </summary>
        static public void StartRandAuto()
        {
            // Ticks count 100-nanosecond units, so the shift makes the seed change every 256
            // ticks. The int cast keeps only the low 32 bits, so the seed can be negative.
            int seed = (int)(System.DateTime.Now.Ticks >> 8);  // うまくすればニ秒置きくらいにDisplayが同じ数値になる

            StartWithSeedInt(seed);
        }


        /// <summary>
        /// インゲーム乱数で整数を取得する
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        static public int RangeInt(int min, int max)
        {
            // 現在の乱数状態を保持
            // ※インゲームのみで使いたいので
            UnityEngine.Random.State state = UnityEngine.Random.state;

            // 乱数の状態をインゲームのものに変更
            UnityEngine.Random.state = m_inGameRandomState;


            // The int overload excludes max, so RangeInt(0, 3) yields 0, 1 or 2.
            int randInt = UnityEngine.Random.Range(min, max);


            // インゲームの乱数の状態を保持
            m_inGameRandomState = UnityEngine.Random.state;

            // 保持していた乱数の状態に戻す
            UnityEngine.Random.state = state;

            return randInt;
        }

        /// <summary>
        /// インゲーム乱数で浮動小数を取得する
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <returns></returns>
        static public float RangeFloat(float min, float max)
        {
            // 現在の乱数状態を保持
            // ※インゲームのみで使いたいので
            UnityEngine.Random.State state = UnityEngine.Random.state;

            // 乱数の状態をインゲームのものに変更
            UnityEngine.Random.state = m_inGameRandomState;


            // Unlike RangeInt, the float overload can return either bound.
            float randFloat = UnityEngine.Random.Range(min, max);


            // インゲームの乱数の状態を保持
            m_inGameRandomState = UnityEngine.Random.state;

            // 保持していた乱数の状態に戻す
            UnityEngine.Random.state = state;

            return randFloat;
        }



        //--------------------------------------
        //. private method
        //--------------------------------------

        //--------------------------------------
        //. protected method
        //--------------------------------------

    }
}
