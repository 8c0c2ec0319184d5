/*
 * Opens the servant detail popup as a single shared instance. Instance finds the object by a fixed
 * path under Main.RootTrans on first access, and Awake registers it or reports a duplicate.
 * OpenCardDetail loads and instantiates the popup prefab if none exists, parents it here, and
 * hands it CloseCardDetail as its close action. CloseCardDetail destroys the popup, runs the
 * caller's close callback and clears isOpen.
 */
using System;
using UnityEngine;

using Scramble.Game.Master;
using Norberex.BaseSystem.AB;
using Scramble.Game.Sound;

/// <summary>
/// じぶんのカードコレクションを開く
/// </summary>
public class ShareParts_ServantDetailStatus : MonoBehaviour
{
    private Action m_CloseCallBack;

    private ShareParts_ServantDetailStatusInstance m_ServantDetailStatusObjectInstance;

    //============================================================
    // Single Instance Methode 

    static ShareParts_ServantDetailStatus m_inst;

    public static ShareParts_ServantDetailStatus Instance
    {
        get
        { 
            if (m_inst == null)
                m_inst = Main.RootTrans.Find("Gomi/ServantParts").GetComponent<ShareParts_ServantDetailStatus>();

            return m_inst;
        }
    }

    public bool isOpen { get; private set; }

    //============================================================
    //============================================================
    // Parse Methode

    /// <summary>
    /// 保持しているサーバント全てを開く
    /// </summary>
    /// <param name="openCard">あらかじめ表示するデータ</param>
    public void OpenCardDetail(UserCardData openCard, Action closeCallBack = null , bool NoLockMode = false)
    {
        // チュートリアル中は開かない
        if (TutorialManager.Instance.isTutorialing())
        {
            // The callback still runs, so the caller continues as if the popup had closed; nothing
            // opens and isOpen stays unchanged.
            if(closeCallBack != null)
            {
                closeCallBack();
            }
            return;
        }

        OpenInit(closeCallBack);

        if (m_ServantDetailStatusObjectInstance != null)
        {
            m_ServantDetailStatusObjectInstance.OpenCardDetail(openCard, CloseCardDetail);
        }
    }

    public void OpenCardDetail(UserCardData[] openCards, UserCardData openCard, Action closeCallBack = null, bool NoLockMode = false, bool[] cardLockAllow = null)
    {
        // Forwards openCard and closeCallBack to the single-card overload.
        OpenCardDetail(openCard, closeCallBack);
    }

    /// <summary>
    /// 強制消し飛ばし地獄Close
    /// </summary>
    public void Close(bool forceClose = true)
    {
        if (m_ServantDetailStatusObjectInstance == null) return;

        // With forceClose false and the card view open, only that view closes through CloseStatus.
        // In every other case the whole popup is destroyed.
        if (m_ServantDetailStatusObjectInstance.Menu.openWindow == Menu_ServantStatus.eOpenWindow.Card && !forceClose) {
            m_ServantDetailStatusObjectInstance.Menu.CloseStatus();
            return;
        }
        CloseCardDetail();
    }

    //============================================================
    // Unity Methode

    void Awake()
    {
        CheckInstance();
    }

    void OnDestroy()
    {
        if (m_inst == this)
            m_inst = null;
    }

    bool CheckInstance()
    {
        // The Instance getter runs its path lookup first, so this returns true when that lookup
        // finds this object. If it finds another object, the duplicate is reported.
        if (Instance == null)
        {
            m_inst = this;
            return true;
        }
        else if (Instance == this)
            return true;

        SingletonError.MultipleError(this);
        return false;
    }

    //============================================================

    private void OpenInit(Action closeCallBack)
    {
        CreateDetailInstance();
        m_CloseCallBack = closeCallBack;

        isOpen = true;
    }

    private void CloseCardDetail()
    {
        if (m_ServantDetailStatusObjectInstance != null)
        {
            // After Unity destroys the object, the field compares equal to null, so the next
            // CreateDetailInstance builds a fresh popup.
            Destroy(m_ServantDetailStatusObjectInstance.gameObject);
        }

        // The stored callback stays set after it runs; OpenInit replaces it on the next open.
        if (m_CloseCallBack != null)
        {
            m_CloseCallBack();
        }

        isOpen = false;
    }
    
    private void CreateDetailInstance()
    {
        if (m_ServantDetailStatusObjectInstance == null) {
            // Loads the prefab by a fixed asset path; each open that follows a close instantiates
            // a new copy.
            var obj = AssetManager.Instance.GetAsset("servantstatus/ServantDetailStatusPopup", typeof(GameObject)) as GameObject;
            m_ServantDetailStatusObjectInstance = GameObject.Instantiate(obj).GetComponent<ShareParts_ServantDetailStatusInstance>();
            m_ServantDetailStatusObjectInstance.transform.parent = transform;
        }
    }
}
