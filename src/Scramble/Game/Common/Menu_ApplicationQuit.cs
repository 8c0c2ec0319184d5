/*
 * Provides a Quit entry point that only asks ScrambleDialogUtil to show the application-quit
 * dialog.
 */
using UnityEngine;

namespace Scramble.Game.Common
{
    /// <summary>
    ///     アプリケーション終了部分
    /// </summary>
    public class Menu_ApplicationQuit : MonoBehaviour
    {
        /// <summary>
        ///     アプリケーション終了
        /// </summary>
        public void Quit()
        {
            ScrambleDialogUtil.ShowDialog_ApplicationQuit();
        }
    }
}
