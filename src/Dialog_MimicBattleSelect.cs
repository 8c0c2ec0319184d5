/*
 * Lets the user pick one Simulation-type battle from the pooled battle master data and reports the
 * choice. InitDataAndView filters the master list and adds one toggle row per entry under a shared
 * toggle group, with the first row preselected. It also wires the decide and cancel buttons.
 * Selecting a row plays a sound effect and updates selectedData. Either button passes the current
 * selectedData to its callback and then closes the dialog.
 */
using UnityEngine;
using Norberex.BaseSystem.Sound;
using Scramble.Lib.Api;
using Scramble.Game.Sound;
using System.Collections.Generic;
using Scramble.Game.Master;
using UnityEngine.Events;
using UnityEngine.UI;

public class Dialog_MimicBattleSelect : CommonLib.UI.UGUILibrary.DialogBase
{
    public List<BattleMasterData> mimicBattleDataList { get; private set; }

    [SerializeField]
    private Button m_decideBtn;
    [SerializeField]
    private Button m_cancelBtn;
    public Transform listItemParent;
    public MimicBattleListItem listItemPrefabRef;
    public ToggleGroup toggleGroup;
    public Text txt_noBattleData;

    public BattleMasterData selectedData { get; private set; }

    public System.Action<BattleMasterData> onUserDecideMimicBattle;
    public System.Action<BattleMasterData> onUserCancelMimicBattle;


    [SerializeField]
    [Header("設定するSE")]
    private SoundNameList.SE sound = SoundNameList.SE.DECIDE;


    /// <summary>
    /// Exposes the decide button's click event so outside listeners can run alongside
    /// OnDecideAction.
    /// </summary>
    public UnityEvent OnDecide
    {
        get
        {
            return m_decideBtn.onClick;
        }
    }

    public UnityEvent OnCancel
    {
        get
        {
            return m_cancelBtn.onClick;
        }
    }

    public void InitDataAndView(System.Action<BattleMasterData> pOnUserDecideMimicBattle, System.Action<BattleMasterData> pOnUserCancelMimicBattle = null)
    {
        // Keeps only entries whose event type is Simulation; the check below treats a null result
        // the same as an empty one.
        this.mimicBattleDataList = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.BattleMasterData).GetDataAll<BattleMasterData>
        (
            (x) =>
            {
                var battleMasterData = x as BattleMasterData;
                return battleMasterData.event_type_enum == BattleMasterData.eEventType.Simulation;
            }
        );

        if (this.mimicBattleDataList != null && this.mimicBattleDataList.Count > 0)
        {
            this.txt_noBattleData.text = string.Empty;

            for (int i = 0; i < this.mimicBattleDataList.Count; i++)
            {
                var listItem = Instantiate(listItemPrefabRef);
                // Assigning parent directly keeps the world transform, so scale, rotation and
                // anchored position are reset from the prefab afterwards to lay the row out
                // locally.
                listItem.transform.parent = listItemParent;
                listItem.transform.localScale = Vector3.one;

                listItem.rectTransform.localRotation = this.listItemPrefabRef.rectTransform.localRotation;
                listItem.rectTransform.anchoredPosition = this.listItemPrefabRef.rectTransform.anchoredPosition;

                // Instantiate copies the prefab's active state, so the row is activated
                // explicitly.
                listItem.gameObject.SetActive(true);

                listItem.InitListItem(this.mimicBattleDataList[i], this.toggleGroup, this.OnSelectListItem);

                // Preselecting the first row means selectedData already holds a battle if the user
                // decides without touching the list.
                if (i == 0)
                {
                    listItem.checkToggle.isOn = true;
                    this.selectedData = this.mimicBattleDataList[i];
                }
                else
                {
                    listItem.checkToggle.isOn = false;
                }
            }

            // The callbacks are stored only when at least one battle exists; otherwise this call
            // leaves them unset and the buttons just close the dialog.
            this.onUserDecideMimicBattle = pOnUserDecideMimicBattle;
            this.onUserCancelMimicBattle = pOnUserCancelMimicBattle;
        }
        else
        {
            this.txt_noBattleData.text = "模擬戦のバトルデータが存在しません。";
        }

        // Wired in both branches so either button can still close the dialog when no battle data
        // exists.
        m_decideBtn.onClick.AddListener(OnDecideAction);
        m_cancelBtn.onClick.AddListener(OnCancelAction);
    }

    public void OnSelectListItem(BattleMasterData selectedBattleData)
    {
        // Stopping the same sound effect first makes quick reselection restart it rather than
        // layer copies.
        SoundSystem.instance.Stop(SoundNameList.GetResource(this.sound), true);
        SoundSystem.instance.Play(SoundNameList.GetResource(this.sound));

        this.selectedData = selectedBattleData;
    }

    public void OnDecideAction()
    {
        if (this.onUserDecideMimicBattle != null)
        {
            this.onUserDecideMimicBattle(this.selectedData);
        }

        this.OnClose(null);
    }

    public void OnCancelAction()
    {
        // Cancel also passes the current selection, so the caller sees which row was highlighted.
        if (this.onUserCancelMimicBattle != null)
        {
            this.onUserCancelMimicBattle(this.selectedData);
        }

        this.OnClose(null);
    }
}
