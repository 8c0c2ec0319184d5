/*
 * Holds an int in a static field for as long as the process runs; it is never written to storage.
 */
using Scramble.Game.Common;


namespace Scramble.Game.LocalSetting
{
    /// <summary>
    /// ローカル設定管理クラス
    /// (シングルトン)
    /// </summary>
    public static class SettingOnMemory
    {
        private static int m_lastUSIndex = 0;

        /// <summary>
        /// ローカルキャラクリエイトで「次へ」ボタンを押した回数
        /// </summary>
        public static int lastUSIndex
        {
            get { return m_lastUSIndex; }
            set { m_lastUSIndex = value; }
        }

    }
}
