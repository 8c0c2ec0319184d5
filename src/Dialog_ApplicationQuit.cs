/*
 * A yes/no dialog for quitting the game: Awake wires the yes button to close the dialog and then
 * quit the application, and the no button only to close it, while Setup runs the base class Init.
 */
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;

/// <summary>
/// ゲームを閉じますか？のダイアログ
/// </summary>
public class Dialog_ApplicationQuit : DialogBase
{
    [SerializeField]
    private Button m_yesBtn;
    [SerializeField]
    private Button m_noBtn;

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void Setup()
    {
        Init();
    }


    private void Awake()
    {
        m_yesBtn.onClick.AddListener(() =>
        {
            OnClose(null);
            Application.Quit();
        });

        m_noBtn.onClick.AddListener(() =>
        {
            OnClose(null);
        });
    }
}
