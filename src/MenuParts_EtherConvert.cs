/*
 * Drives a popup that turns a card's owned material quantity into ether at a rate set per rarity
 * in master data. Setup reads the starting quantity and the current ether. The plus and minus
 * buttons then move m_ConvertCount, and holding a button makes the step larger. Each change
 * recomputes the remaining material, the ether gained and the ether after conversion, then
 * refreshes the labels and button states. The convert button sets m_Processing, which blocks
 * further steps and closing, and starts a coroutine that calls the exchange API and then runs
 * Setup again to reload fresh values.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuParts_EtherConvert : MonoBehaviour
{
    [SerializeField] private MenuParts_ItemIcon m_SoulIcon = null;
    [SerializeField] private Text m_EtherHaveNumText = null;
    [SerializeField] private Text m_EtherHaveTitleText = null;
    [SerializeField] private Text m_SoulNumText = null;
    [SerializeField] private Text m_EtherNumText = null;
    [SerializeField] private Norberex.UI.Button.CustomButton m_PlusButton = null;
    [SerializeField] private Norberex.UI.Button.CustomButton m_MinusButton = null;
    [SerializeField] private Scramble.Game.Common.MenuParts_ButtonSwitch m_ConvertButtonSwitch = null;
    [SerializeField] private GameObject m_ConvertEffect = null;
    [SerializeField] private YTween m_ConvertTween = null;
    [SerializeField] private Button m_CloseButton = null;
    [SerializeField] private CommonLib.UI.UGUILibrary.PopupAnim m_PopupAnim = null;

    /// <summary>
    /// Material quantity read at Setup. Every later count is measured from it, so it stays fixed
    /// until the next Setup.
    /// </summary>
    private int m_StartSoulNum = 0;
    private int m_HaveEtherNum = 0;
    private int m_ConvertSoulNum = 0;
    private int m_ConvertEtherNum = 0;
    /// <summary>
    /// Number of materials chosen for conversion. CalcConvertNum derives the other Convert fields
    /// from it.
    /// </summary>
    private int m_ConvertCount = 0;
    /// <summary>
    /// How many single steps one plus or minus action applies. It is reset to 1 on each pointer
    /// down and raised by ButtonPressingProcess while the button is held.
    /// </summary>
    private int m_ConvertCountUp = 1;
    private int m_ConvertAfterEtherNum = 0;
    private float m_PusshingButtonTime = 0f;
    private bool m_Processing = false;

    private CardMasterData m_CardMaster = null;
    private Action m_CloseCB = null;

    private void Start()
    {
        m_PlusButton.callBack_OnPointerDown = OnPushPlusButtonDown;
        m_PlusButton.callBack_OnPointerPressing = OnPushPlusButtonPressing;
        m_PlusButton.callBack_OnPointerUp = OnPushPlusButtonUp;
        m_MinusButton.callBack_OnPointerDown = OnPushMinusButtonDown;
        m_MinusButton.callBack_OnPointerPressing = OnPushMinusButtonPressing;
        m_MinusButton.callBack_OnPointerUp = OnPushMinusButtonUp;
        m_ConvertButtonSwitch.SetOnListener(OnPushConvertButton);

        m_CloseButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// Also runs after a finished conversion to reload everything, so it must fully reset the
    /// selection. The convert count returns to 0, which is why minus and convert are disabled here.
    /// </summary>
    public void Setup(CardMasterData cardMaster, Action closeCB = null)
    {
        m_PopupAnim.Open();
        gameObject.SetActive(true);

        SetMinusAndConvertButtonActive(false);

        m_ConvertEffect.SetActive(false);
        m_Processing = false;

        m_ConvertCount = 0;
        m_ConvertEtherNum = 0;

        m_CardMaster = cardMaster;
        m_CloseCB = closeCB;

        m_SoulIcon.SetupMaterialIconWithCardMasterId(cardMaster.id);
        m_SoulIcon.QuantityRender = false;
        // No material record means nothing is owned. A start quantity of 0 makes
        // CheckPlusButtonActive return false, so plus is disabled.
        UserMaterialData data = UserMaterialData.GetWithCardId(cardMaster.id);
        if (data == null)
        {
            m_StartSoulNum = 0;
        }
        else
        {
            m_StartSoulNum = data.quantity;
        }
        m_ConvertSoulNum = m_StartSoulNum;

        m_HaveEtherNum = UserData.GetData().ether;
        m_EtherHaveNumText.text = m_HaveEtherNum.ToString("#,0");
        m_ConvertAfterEtherNum = m_HaveEtherNum;

        // Must come after m_ConvertAfterEtherNum is set, because the ether cap check reads it.
        m_PlusButton.interactable = CheckPlusButtonActive();

        SetSoulAndEtherNum(m_StartSoulNum, m_ConvertEtherNum, m_ConvertAfterEtherNum);
    }

    private void Close()
    {
        // Closing is refused while the exchange request is running.
        if(m_Processing)
        {
            return;
        }

        m_PopupAnim.Close(() =>
        {
            gameObject.SetActive(false);
            if(m_CloseCB != null)
            {
                m_CloseCB();
            }
        });
    }

    public void OnPushPlusButtonPressing()
    {
        if (!m_PlusButton.IsInteractable())
        {
            return;
        }
        ButtonPressingProcess(true);
    }

    public void OnPushPlusButtonDown(PointerEventData data)
    {
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.RANGE_NUMBER_CHANGE));

        if (!m_PlusButton.IsInteractable())
        {
            return;
        }
        m_PusshingButtonTime = 0f;
        m_ConvertCountUp = 1;
        PushPlusMinusButtonAction(true);
    }

    public void OnPushPlusButtonUp(PointerEventData data)
    {
        m_PusshingButtonTime = 0f;
        return;
    }

    public void OnPushMinusButtonPressing()
    {
        if (!m_MinusButton.IsInteractable())
        {
            return;
        }
        ButtonPressingProcess(false);
    }

    public void OnPushMinusButtonDown(PointerEventData data)
    {
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.RANGE_NUMBER_CHANGE));

        if (!m_MinusButton.IsInteractable())
        {
            return;
        }
        m_PusshingButtonTime = 0f;
        m_ConvertCountUp = 1;
        PushPlusMinusButtonAction(false);
    }

    public void OnPushMinusButtonUp(PointerEventData data)
    {
        m_PusshingButtonTime = 0f;
        return;
    }


    private void ButtonPressingProcess(bool isPlusButton)
    {
        // Time adds up across pressing callbacks and is cleared on pointer down and up. Steps
        // start only after 0.5 s of holding, and from then on each callback applies
        // m_ConvertCountUp steps. That step size grows to 6 at 1.5 s, 11 at 3 s and 111 at 5 s. A
        // new size set below takes effect on the next callback, because the action above has
        // already run.
        m_PusshingButtonTime += Time.deltaTime;
        if (m_PusshingButtonTime >= 0.5f)
        {
            PushPlusMinusButtonAction(isPlusButton);
        }
        if (m_PusshingButtonTime >= 1.5f)
        {
            m_ConvertCountUp = 6;
        }
        if (m_PusshingButtonTime >= 3.0f)
        {
            m_ConvertCountUp = 11;
        }
        if (m_PusshingButtonTime >= 5.0f)
        {
            m_ConvertCountUp = 111;
        }
    }

    public void OnPushConvertButton()
    {
        if (m_Processing)
        {
            return;
        }

        // Set before the coroutine starts, so repeated presses, steps and Close are ignored until
        // Setup clears it.
        m_Processing = true;
        SetMinusAndConvertButtonActive(false);

        StartCoroutine(CoConvertMaterial());
    }

    private bool CheckPlusButtonActive()
    {
        // Ether gained per material for this card's rarity.
        var recoveryNum = ExchangeMaterialTablesMasterData.GetRarityConvertRate(m_CardMaster.rarity);
        // Plus stays enabled only if one more step would leave ether at or below ether_max.
        // Otherwise an alert is shown every time this check runs.
        bool isEtherValid = m_ConvertAfterEtherNum + recoveryNum <= ConstantMasterData.GetInt("ether_max");
        if(!isEtherValid)
        {
            AlertMessage.Instance.PlayAlert("これ以上エーテルを獲得出来ません");
        }
        // Example: with 3 materials owned and all 3 selected, m_ConvertSoulNum is 0, so plus turns
        // off even though ether still has room.
        return m_StartSoulNum > 0 && m_ConvertSoulNum > 0 && isEtherValid;
    }

    private void SetMinusAndConvertButtonActive(bool isActive)
    {
        m_ConvertButtonSwitch.IsActiveButton = isActive;
        m_MinusButton.interactable = isActive;
    }

    private void PushPlusMinusButtonAction(bool isPlus)
    {
        if(m_Processing)
        {
            return;
        }
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.RANGE_NUMBER_CHANGE));
        CalcConvertNum(isPlus);
        m_PlusButton.interactable = CheckPlusButtonActive();
        // Minus and convert are usable only while at least one material is selected.
        SetMinusAndConvertButtonActive(m_ConvertCount > 0);
    }

    private void CalcConvertNum(bool isPlus)
    {
        var recoveryNum = ExchangeMaterialTablesMasterData.GetRarityConvertRate(m_CardMaster.rarity);
        for(int i = 0; i < m_ConvertCountUp; i++)
        {
            // The cap check looks one step ahead: stepping stops before ether after conversion
            // would reach ether_max. For minus, the test uses the value one step lower.
            bool isEtherMaxReached = m_ConvertAfterEtherNum + recoveryNum * (isPlus ? 1 : -1) >= ConstantMasterData.GetInt("ether_max");
            if(isEtherMaxReached)
            {
                break;
            }


            // Each step moves the count by one and recomputes every value from it instead of
            // adding up. Example: rate 10, 100 ether owned, 5 materials, step size 6 on plus. The
            // count goes from 1 to 5, leaving 0 materials, 50 ether gained and 150 after
            // conversion.
            m_ConvertCount += isPlus ? 1 : -1;
            m_ConvertSoulNum = m_StartSoulNum + -1 * m_ConvertCount;
            m_ConvertEtherNum = recoveryNum * m_ConvertCount;
            m_ConvertAfterEtherNum = m_ConvertEtherNum + m_HaveEtherNum;

            // Stops when minus brings the count back to 0 or plus uses up every material, so a
            // large step size halts at these bounds.
            if (m_ConvertCount == 0 || m_ConvertSoulNum <= 0)
            {
                break;
            }
        }

        SetSoulAndEtherNum(m_ConvertSoulNum, m_ConvertEtherNum, m_ConvertAfterEtherNum);
    }

    /// <summary>
    /// The format '#,0' groups digits and shows 0 for zero. White labels with the holdings title
    /// mean nothing is selected. Otherwise the remaining material turns red, the ether figures turn
    /// yellow, and the title switches to the after-conversion label.
    /// </summary>
    private void SetSoulAndEtherNum(int soulNum, int etherNum, int haveEtherNum)
    {
        m_SoulNumText.text = soulNum.ToString("#,0");
        m_EtherNumText.text = etherNum.ToString("#,0");
        m_EtherHaveNumText.text = haveEtherNum.ToString("#,0");
        if (m_ConvertCount == 0)
        {
            m_EtherNumText.color = Color.white;
            m_SoulNumText.color = Color.white;
            m_EtherHaveNumText.color = Color.white;
            m_EtherHaveTitleText.color = Color.white;
            m_EtherHaveTitleText.text = "エーテル所持数";
        }
        else
        {
            m_EtherNumText.color = Color.yellow;
            m_SoulNumText.color = Color.red;
            m_EtherHaveNumText.color = Color.yellow;
            m_EtherHaveTitleText.color = Color.yellow;
            m_EtherHaveTitleText.text = "エーテル変換後数";
        }
    }

    private IEnumerator CoConvertMaterial()
    {
        // Sends the card id and the selected count. Setup then reloads quantities and ether and
        // clears both the count and m_Processing.
        yield return Apis.Api_ExchangeMaterial(m_CardMaster.id, m_ConvertCount);
        Setup(m_CardMaster, m_CloseCB);
        // The effect is shown after Setup because Setup hides it.
        m_ConvertTween.ResetTween();
        m_ConvertEffect.SetActive(true);
    }
}
