/*
 * Parses a JSON string into T on a new thread started by the constructor. Callers poll isDone and
 * read Result once it is true. Before that, Result holds the default of T.
 */
using System.Threading;
using UnityEngine;

namespace Scramble.Lib.Util.ThreadUtil
{
    public class FromJsonAsync<T>
    {
        //　json形式のStringをいつ解析が完了するかはわからないAsyncTaskでJsonをスト居れするだけ
        // 解析が完了して結果は待っていれあ結果が返ってくるだけ


        public bool isDone { get; private set; }
        private T m_result;
        public T Result { get { return m_result; } }

        string m_data;

        Thread m_thread;

        //　Json解析はマルチスレッドで動くためThradPriiorityが必要町
        public FromJsonAsync(string data, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal)
        {
            m_data = data;
            isDone = false;

            // The thread begins at once, so parsing may finish before the constructor returns.
            m_thread = new Thread(this.JsonPerse);
            m_thread.Priority = priority;
            m_thread.Start();
        }

        // 解析スレッドの終了を待つ
        public void Abort()
        {
            // Join blocks the calling thread until parsing finishes. It does not stop the thread.
            m_thread.Join();
        }

        //　別スレッドでJsonを解析する
        void JsonPerse()
        {
            m_result = JsonUtility.FromJson<T>(m_data);
            // Set only after the result is stored, so a true isDone means Result is filled.
            isDone = true;
        }
    }
}
