/*
 * Shows a popup where the player picks one lord from a serialized list of ids and reports the
 * chosen id through a callback when the popup closes. Open records the current id as the fallback,
 * hooks the callback to the PopupRoot's onClosed event and starts LordSetUp. LordSetUp fetches
 * user lord data, builds m_LordData by pairing each configured id with the banner at the same
 * index, and wires each banner's buttons. Touching an obtained lord highlights it and makes it the
 * result; touching any other lord shows its unlock condition. The power-up button sets
 * m_isProcessing, which blocks OK, Cancel and Close until fresh lord data has arrived and the
 * power-up popup is set up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.Common;
using Scramble.Lib.Sound;
using Scramble.Game.Master;
using Scramble.Game.Servant.UI;
using Scramble.Lib.Api;

public class Menu_LordSelect : MonoBehaviour
{
    /// <summary>
    /// GetComponent runs on every access, so the PopupRoot must sit on this same GameObject.
    /// </summary>
    private PopupRoot m_PopupRoot
    {
        get
        {
            return GetComponent<PopupRoot>();
        }
    }

    /// <summary>
    /// Filled by LoadLordData in m_LordIds order; ids with no master record are left out, so
    /// entries and banners need not line up one to one.
    /// </summary>
    private List<LordData> m_LordData;
    [SerializeField]
    [Header("実装済ロードのID")]
    int[] m_LordIds;
    [SerializeField]
    [Header("ロードバナー")]
    LordBanner[] m_Lords;

    [Space]
    [SerializeField]
    private MenuParts_ButtonSwitch m_OkButton=null;

    [SerializeField]
    private MenuParts_ButtonSwitch m_CancelButton = null;

    [SerializeField]
    private Text m_DescriptionText = null;

    [SerializeField]
    private ScrollRect m_LordSelectScrollRect = null;

    [SerializeField]
    LordPowerUpPopup m_LordPowerUpPopup;


    [Serializable]
    private class LordData
    {
        public int id;
        public String description;
        public String condition;
        public bool obtained;
        public LordBanner lordBanner;
    }

    /// <summary>
    /// The value handed to the close callback; it changes only when an obtained lord is touched or
    /// Cancel restores the default.
    /// </summary>
    private int m_SelectedLordId;
    /// <summary>
    /// The id passed to Open, restored on Cancel so the callback gets back the lord that was
    /// selected before.
    /// </summary>
    private int m_DefaultLordId;
    private System.Action<int> m_CloseCB;

    /// <summary>
    /// True from a power-up button press until OpenLordPowerUpPopup finishes; OK, Cancel and Close
    /// do nothing while it is set.
    /// </summary>
    bool m_isProcessing=false;

    void Start()
    {
        m_OkButton.SetOnListener(() =>
        {
            if (m_isProcessing)
                return;
            Close();
        });

        m_CancelButton.SetOnListener(() =>
        {
            if (m_isProcessing)
                return;
            // Cancel is ignored while the power-up popup reports PlayPowerUp.
            if (m_LordPowerUpPopup.PlayPowerUp == false)
            {
                m_SelectedLordId = m_DefaultLordId;
                Close();
            }
        });
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="closeCB"></param>
    /// <param name="nowSelectedLordId"></param>
    public void Open(System.Action<int> closeCB, int nowSelectedLordId)
    {
        m_DefaultLordId = nowSelectedLordId;
        // Clears listeners from earlier Open calls; without this each close would invoke every
        // callback ever passed in.
        m_PopupRoot.onClosed.RemoveAllListeners();
        // The lambda reads m_SelectedLordId when the popup closes, not when Open runs, so it
        // returns the latest selection.
        m_PopupRoot.onClosed.AddListener(() => { closeCB(m_SelectedLordId); });
        gameObject.SetActive(true);
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        StartCoroutine(LordSetUp());
    }

    /// <summary>
    /// ロード選択用のセットアップ程
    /// </summary>
    /// <returns></returns>
    IEnumerator LordSetUp()
    { 
        // LoadLordData reads the pooled user lord data, so it must run only after this request
        // completes.
        yield return Apis.Api_GetUserLordData(false);
        LoadLordData();

        // The default id must be among the loaded ids, because InformationUpdate dereferences the
        // lookup result without a null check.
        this.InformationUpdate(m_DefaultLordId);

        m_PopupRoot.Open(false);

        //ロードバナー用セットアップ
        foreach (LordData data in m_LordData)
        {
            // Both the first and second callbacks select the lord, the third opens its power-up
            // popup, and no fourth handler is given.
            data.lordBanner.Setup(
                data.id,
                () =>
                {
                    this.onPushLordButton(data.id);
                },
                () =>
                {
                    this.onPushLordButton(data.id);
                },
                () =>
                {
                    this.onPushPowerUpButton(data.id);
                },

                null);
        }

        TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.LORD_POWER_UP);
        // Resets the banner list to its leftmost position each time the popup opens.
        m_LordSelectScrollRect.horizontalNormalizedPosition = 0;
    } 

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        if (m_isProcessing)
            return;
        m_PopupRoot.Close(false);
    }

    /// <summary>
    /// Button
    /// </summary>
    /// <param name="touchedLordId"></param>
    public void onPushLordButton(int touchedLordId)
    {
        this.InformationUpdate(touchedLordId);
    }

    public void onPushPowerUpButton(int touchedLordId)
    {
        // Input is locked and the back button disabled before the coroutine starts, so nothing can
        // close the popup during the fetch.
        m_isProcessing = true;
        BackEventListenerComponent.isBackButtonEnabled = false;
        StartCoroutine(this.OpenLordPowerUpPopup(touchedLordId));
    }

    /// <summary>
    /// InformationUpdate
    /// </summary>
    /// <param name="touchedLordId"></param>
    private void InformationUpdate(int touchedLordId)
    {

        // Returns null when the id is not in m_LordData.
        LordData touchedLord = m_LordData.FirstOrDefault(x => x.id == touchedLordId);


        //獲得済みならば
        if (touchedLord.obtained == true)
        {
            //説明文の更新
            foreach (LordData data in m_LordData)
            {
                // Every banner is cleared before one is set, so at most one banner shows as
                // selected.
                data.lordBanner.SetSelectState(false);
            }

            touchedLord.lordBanner.SetSelectState(true);
            m_DescriptionText.text = touchedLord.description;
            m_SelectedLordId = touchedLordId;
        }
        else
        {
            // For a lord that is not obtained, only the unlock condition is shown; the selection
            // and description stay as they were.
            AlertMessage.Instance.PlayAlert(touchedLord.condition);
        }



    }

    private void LoadLordData()
    {
        LordMasterData[] lordMasterData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.LordMasterData).GetDataAll<LordMasterData>();
         UserLordsData userLordsData= UserLordsData.GetData();
        // The list is reused across opens and rebuilt from scratch each time.
        if (m_LordData == null)
        {
            m_LordData = new List<LordData>();
        }
        else
        {
            m_LordData.Clear();
        }
        for (int i = 0; i < m_LordIds.Length; i++)
        {
            LordData data = new LordData();

            LordMasterData lordMaster = lordMasterData.FirstOrDefault(x => x.id == m_LordIds[i]);
            if (lordMaster == null)
            {
                // Skipping still uses up index i, so the banner m_Lords[i] gets no entry and
                // LordSetUp does not set it up.
                continue;
            }

            data.id = lordMaster.id;
            data.description = lordMaster.description;
            data.condition = lordMaster.unlock_condition;
            // A lord counts as obtained when the user lord data holds a record for its id.
            data.obtained = userLordsData.GetUserLoadData(lordMaster.id) != null ? true : false;
            data.lordBanner = m_Lords[i];
            m_LordData.Add(data);
        }



    }

    /// <summary>
    /// Passed to the power-up popup as a callback; it refreshes every banner's level only when
    /// called with true.
    /// </summary>
    private void UpdateLordLevel(bool isPowerUp = false)
    {
        if(isPowerUp)
        {
            foreach(LordData item in m_LordData)
            {
                item.lordBanner.UpdateLordLevel(item.id);
            }
        }
    }

    private IEnumerator OpenLordPowerUpPopup(int touchedLordId)
    {
        // Fetches user lord data again, with true this time, before the power-up popup is set up.
        yield return Apis.Api_GetUserLordData(true);
        m_LordPowerUpPopup.Setup(touchedLordId,UpdateLordLevel);
        // Clearing the flag here unlocks OK, Cancel and Close once the power-up popup is ready.
        m_isProcessing = false;
    }

    /// <summary>
    /// Editor context-menu entry that opens the popup with lord 2 preselected and a callback that
    /// ignores the result.
    /// </summary>
    [ContextMenu("OpenTest")]
    public void OpenTest()
    {
        this.Open(CheckId, 2);
    }
    private void CheckId(int id)
    {

    }

}
