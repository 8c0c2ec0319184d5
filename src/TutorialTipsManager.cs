/*
 * A singleton that hides itself in Awake and passes tips display on to a serialized
 * MenuParts_TipsTutorial. The static Open methods look up TipsMasterData rows for the given ids
 * and set up the panel, optionally with two labelled buttons. They then register a back-key
 * handler with an empty action, meant to swallow unexpected back presses. Close starts the panel's
 * Deactive coroutine and unregisters that handler. Every static member goes through Instance, so
 * it needs a registered instance.
 */
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// チュートリアルのTipsManager.
/// </summary>
public class TutorialTipsManager : MonoBehaviour
{
    /// <summary>
    /// This is set by the first Awake and cleared by that same object's OnDestroy.
    /// </summary>
    private static TutorialTipsManager instance;

    [SerializeField]
    private MenuParts_TipsTutorial m_tutorial;
    public static TutorialTipsManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// チュートリアル実行中かどうか.
    /// </summary>
    public bool isOpen
    {
        get
        {
            return m_tutorial.isOpen;
        }
    }

    /// <summary>
    /// 起動時の処理.
    /// </summary>
    void Awake()
    {
        // A second instance reports the error and returns early, so it neither replaces the first
        // nor hides itself.
        if (instance != null)
        {
            SingletonError.MultipleError(this, true);
            return;
        }
        else
        {
            instance = this;
        }

        // The object starts hidden once it has registered as the instance.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 削除する時の処理.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
    
    /// <summary>
    /// 指定したID配列のTipsを取得.
    /// </summary>
    /// <param name="id">Tipsのデータ</param>
    /// <returns>取得したデータ配列</returns>
    TipsMasterData[] GetTipsData(int[] id)
    {
        List<TipsMasterData> tipsList = new List<TipsMasterData>();
        // Tips設定
        for (int i = 0; i < id.Length; i++)
        {
            // Ids with no master row are skipped. For example, two ids with only the first found
            // give a one-element array.
            TipsMasterData data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TipsMasterData).Search("id", id[i]) as TipsMasterData;

            if (data != null)
            {
                tipsList.Add(data);
            }
        }
        return tipsList.ToArray();
    }

    /// <summary>
    /// 予期せぬバックキーを無効にするイベント.
    /// </summary>
    private void AddBackEvent()
    {
        // On the first call the component is created and marked as added without an explicit
        // AddEventComponent. After CloseTips has removed it, later calls register the same
        // component again instead of adding another.
        if (m_backEvent == null)
        {
            m_backEvent = gameObject.AddComponent<ObjectBackEventOption>();
            m_backEvent.SetPriority("UIPopup", 15);
            // The listener is empty on purpose, so a back press handled by this component does
            // nothing.
            m_backEvent.onTapBack.AddListener(() =>
            {
                // 何もしない
            });

            m_addedBackEvent = true;
        }
        else if (m_addedBackEvent == false)
        {
            Norberex.BaseSystem.Device.DeviceKeyListener.instance.AddEventComponent(m_backEvent);
            m_addedBackEvent = true;
        }
    }

    /// <summary>
    /// Tips開く処理.
    /// </summary>
    /// <param name="id">IDリスト</param>
    private void OpenTips(int[] id)
    {
        Instance.m_tutorial.Setup(GetTipsData(id));

        AddBackEvent();
    }

    /// <summary>
    /// Tips開く処理.
    /// </summary>
    /// <param name="id">IDリスト</param>
    /// <param name="leftButtonText">左ボタンのテキスト</param>
    /// <param name="leftButtonCallback">左ボタンが押された時のイベント</param>
    /// <param name="rightButtonText">右ボタンのテキスト</param>
    /// <param name="rightButtonCallback">右ボタンが押された時のイベント</param>
    private void OpenTips(int[] id, string leftButtonText, Action leftButtonCallback, string rightButtonText, Action rightButtonCallback)
    {
        Instance.m_tutorial.Setup(GetTipsData(id), leftButtonText, leftButtonCallback, rightButtonText, rightButtonCallback);

        AddBackEvent();
    }

    /// <summary>
    /// Tips終了処理.
    /// </summary>
    private void CloseTips()
    {
        // The handler is removed only when the panel is open; calling Close on a closed panel
        // leaves a registered handler in place.
        if (Instance.m_tutorial.isOpen == true)
        {
            // The panel's Deactive coroutine runs on this manager.
            StartCoroutine(Instance.m_tutorial.Deactive());

            if (m_backEvent != null && m_addedBackEvent)
            {
                Norberex.BaseSystem.Device.DeviceKeyListener.instance.RemoveEventComponent(m_backEvent);
                m_addedBackEvent = false;
            }
        }
    }
    
    /// <summary>
    /// Tips開く処理.
    /// </summary>
    /// <param name="id">IDリスト</param>
    public static void Open(int[] id)
    {
        Instance.OpenTips(id);
    }

    /// <summary>
    /// Tips開く処理.
    /// </summary>
    /// <param name="id">IDリスト</param>
    /// <param name="leftButtonText">左ボタンのテキスト</param>
    /// <param name="leftButtonCallback">左ボタンが押された時のイベント</param>
    /// <param name="rightButtonText">右ボタンのテキスト</param>
    /// <param name="rightButtonCallback">右ボタンが押された時のイベント</param>
    public static void Open(int[] id, string leftButtonText, Action leftButtonCallback, string rightButtonText, Action rightButtonCallback)
    {
        Instance.OpenTips(id, leftButtonText, leftButtonCallback, rightButtonText, rightButtonCallback);
    }

    /// <summary>
    /// Tips終了処理.
    /// </summary>
    public static void Close()
    {
        Instance.CloseTips();
    }

    // @Add v2.0.2
    /// <summary>
    /// 開いているかどうか.
    /// </summary>
    public static bool IsOpen { get { return Instance.m_tutorial.isOpen; } }

    /// <summary>
    /// 一応そのまま残しています.
    /// </summary>
    private static UnityAction dne;

    /// <summary>
    /// 選択結果.
    /// </summary>
    public static MenuParts_TipsTutorial.CloseResult Result
    {
        // This returns the panel's tipsResult for the most recent selection.
        get { return Instance.m_tutorial.tipsResult; }
    }

    /// <summary>
    /// 予期せぬバックボタンを無効にするためのColliderをつけるオブジェクト.
    /// </summary>
    private ObjectBackEventOption m_backEvent;

    /// <summary>
    /// 予期せぬバックボタンを無効にするためのColliderをつけているか.
    /// </summary>
    private bool m_addedBackEvent;
}
