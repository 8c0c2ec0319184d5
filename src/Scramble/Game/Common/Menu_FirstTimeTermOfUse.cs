/*
 * Gates first launch behind a terms-of-use agreement. Setup reads a JSON flag stored under the
 * TermOfUse key and returns at once if it is already set. Otherwise it keeps showing a
 * three-button dialog until agree is chosen, then saves the flag so later launches skip the flow.
 * Disagree quits the application; the view option fetches config and opens the terms in a web view
 * before the dialog appears again.
 */
using System.Collections;
using CommonLib.UI.UGUILibrary;
using UnityEngine;

namespace Scramble.Game.Common
{
    /// <summary>
    /// タイトル上に表示する初回起動時専用の利用規約同意フロー関連画面処理クラス
    /// </summary>
	public class Menu_FirstTimeTermOfUse : MonoBehaviour
    {
        private static readonly string m_termOfUseUrl = @"fa0e88c8459e166324c9133d1edddce8.html";
        private static readonly string key = "TermOfUse";

        /// <summary>
        /// isDisp becomes true once the user agrees; JsonUtility serializes it as the stored
        /// record.
        /// </summary>
        [System.Serializable]
        public class DispData
        {
            public bool isDisp;
        }

        /// <summary>
        /// タイトル押下時開始エントリポイント
        /// </summary>
        public static IEnumerator Setup()
        {
            // 利用規約に同意済みか
            DispData data = GetStrageData();
            if (data.isDisp)
            {
                // 終了
                yield break;
            }

            // 同意するまでループ
            bool agree = false;
            while (!agree)
            {
                // Reset on every pass so the choice from one dialog does not carry into the next.
                bool end = false;
                bool dispTermOfUse = false;
                bool disagree = false;

                DialogCommon dialog = ScrambleDialogUtil.ShowCommonDialog_2Line_3Buttons(
                    "利用規約の確認",
                    "このゲームをプレイするには「利用規約」に\n同意いただく必要があります。\n「利用規約」をご確認のうえ、「同意する」ボタンを\nタップして、ゲームを開始してください。\n<color=#ff0000>※同意いただけない場合はアプリを終了します。</color>",
                    "同意する",
                    (GameObject obj) => { agree = true; },
                    "同意しない",
                    (GameObject obj) => { disagree = true; },
                    "利用規約を表示",
                    (GameObject obj) => { dispTermOfUse = true; }
                    , 400f
                );
                // The loop waits for the close to complete, not just the tap, so the next dialog
                // or web view never opens over a closing one.
                dialog.OnCloseCompleteCallback = () =>
                {
                    end = true;
                };
                while (!end)
                {
                    yield return null;
                }

                if (disagree)
                {
                    // 終了
                    Application.Quit();
                }
                else if (dispTermOfUse)
                {
                    // コンフィグを取得してから利用規約表示
                    yield return Apis.Api_GetConfig();
                    // The back key is enabled only while the terms web view is open.
                    TutorialManager.Instance.EnableBackKey = true;
                    yield return WebViewWindow.Instance.DispWebViewExecution(WebViewWindow.eUrlId.TermOfUse);
                    TutorialManager.Instance.EnableBackKey = false;
                }
            }

            data.isDisp = true;
            // 利用規約に同意した事を保存
            SetStrageData(data);

            yield break;
        }
        static void SetStrageData(DispData data)
        {
            string json = JsonUtility.ToJson(data);
            Scramble.Game.LocalSetting.SettingOnStrage.instance.SetValue(key, json);
        }
        static DispData GetStrageData()
        {
            string json = Scramble.Game.LocalSetting.SettingOnStrage.instance.GetValue(key);
            // A missing or empty stored value counts as not yet agreed.
            if(json == null || json == string.Empty)
            {
                return new DispData() { isDisp = false };
            }
            return JsonUtility.FromJson<DispData>(json);
        }
    }
}
