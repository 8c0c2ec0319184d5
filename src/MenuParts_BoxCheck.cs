/*
 * Fills in and wires a warning panel that appears when the servant, equipment or gift box is full.
 * Setup chooses a private Setup_ method from the caller (gacha or other) and from which box
 * overflowed. Each Setup_ method writes the title, detail and supplementary texts through
 * SetupBase, which first hides every button. It then shows the matching servant or equipment
 * shortcut group, the close button and a continue, gacha or receive button. SetBtnCallback makes
 * each of those frame buttons run the given callback, destroy the panel and play its sound. The
 * shortcut buttons wired in Awake change the scene and close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Master;
using Norberex.BaseSystem.Sound;
using System;
using Scramble.Game.Sound;

public class MenuParts_BoxCheck : MonoBehaviour
{
    [SerializeField, Header("タイトル")]
    private Text m_titleTxt;

    [SerializeField, Header("詳細")]
    private Text m_detailTxt;

    [SerializeField, Header("補足")]
    private Text m_repletionTxt;

    [SerializeField, Header("遷移のボタンのGameObject")]
    private GameObject m_btnGroup;

    [SerializeField, Header("使い魔の強化合成")]
    private Button m_servantPowerUpBtn;

    [SerializeField, Header("使い魔の売却")]
    private Button m_servatnSaleBtn;

    [SerializeField, Header("使い魔ＢＯＸの拡張")]
    private Button m_servantExtensionBtn;

    [SerializeField, Header("装備品の売却")]
    private Button m_equipSaleBtn;

    [SerializeField, Header("装備品ＢＯＸの拡張")]
    private Button m_equipExtensionBtn;

    [SerializeField]
    private Button m_closeBtn;
    [SerializeField]
    private Button m_gachaBtn;
    [SerializeField]
    private Button m_continueBtn;
    [SerializeField]
    private Button m_reciveBtn;

    private const string TITLE_SERVANT = "使い魔ＢＯＸがいっぱいです。";
    private const string TITLE_SERVANT_GIFT = "使い魔ＢＯＸと\nギフトＢＯＸがいっぱいです。";
    private const string TITLE_EQUIP = "装備品ＢＯＸがいっぱいです。";
    private const string TITLE_EQUIP_GIFT = "装備品ＢＯＸと\nギフトＢＯＸがいっぱいです。";
    private const string TITLE_GIFT = "ギフトＢＯＸがいっぱいです。\nギフトの受け取りをしてください。";

    private const string DETAIL_SERVANT = "使い魔ＢＯＸを拡張するか、\n使い魔の強化合成や売却を行い、\n空きスペースを作ってください。";
    private const string DETAIL_EQUIP = "装備品ＢＯＸを拡張するか、\n装備品の売却を行い、\n空きスペースを作ってください。";
    private const string DETAIL_GIFT = "ギフトＢＯＸは２００件を超えると\n新しいギフトを入れることができません。";

    private const string GACHA_SERVANT = "そのままガチャを引けますが、\n使い魔ＢＯＸから溢れたものは\nギフトＢＯＸに送られます。";
    private const string GACHA_EQUIP = "そのままガチャを引けますが、\n装備品ＢＯＸから溢れたものは\nギフトＢＯＸに送られます。";
    private const string GACHA_GIFT = "そのままガチャを引けますが、\nストックギフトに送られます。\nストックギフトは配布から\n３０日経過すると自動削除されます。";

    private const string OTHER_SERVANT = "そのまま進めることはできますが、\n使い魔ＢＯＸから溢れたものは、\nギフトＢＯＸに送られます。";
    private const string OTHER_EQUIP = "そのまま進めることはできますが、\n装備品ＢＯＸから溢れたものは\nギフトＢＯＸに送られます。";
    private const string OTHER_GIFT = "ギフトＢＯＸの容量を超えたギフトは\nストックギフトに送られ、配布から\n３０日経過すると自動削除されます。";

    /// <summary>
    /// Gacha callers handle Servant, Servant_Gift, Equip and Equip_Gift, and other callers handle
    /// Servant, Equip and Gift. Any other pairing matches no case and leaves the panel as it was.
    /// onContinueCB may be null: the continue button is still shown and still closes the panel.
    /// </summary>
    public void Setup(Menu_BoxCheck.Caller caller, Menu_BoxCheck.Over over, Action onCloseCB, Action onContinueCB = null)
    {
        if (caller == Menu_BoxCheck.Caller.Gacha)
        {
            switch (over)
            {
                case Menu_BoxCheck.Over.Servant:
                    Setup_Gacha_OverServant(onCloseCB , onContinueCB);
                    break;
                case Menu_BoxCheck.Over.Servant_Gift:
                    Setup_Gacha_OverServant_OverGift(onCloseCB, onContinueCB);
                    break;
                case Menu_BoxCheck.Over.Equip:
                    Setup_Gacha_OverEquip(onCloseCB , onContinueCB);
                    break;
                case Menu_BoxCheck.Over.Equip_Gift:
                    Setup_Gacha_OverEquip_OverGift(onCloseCB, onContinueCB);
                    break;
            }
        }
        else
        {
            switch (over)
            {
                case Menu_BoxCheck.Over.Servant:
                    Setup_Other_OverServant(onCloseCB , onContinueCB);
                    break;
                case Menu_BoxCheck.Over.Equip:
                    Setup_Other_OverEquip(onCloseCB , onContinueCB);
                    break;
                case Menu_BoxCheck.Over.Gift:
                    Setup_OverGift(onCloseCB , onContinueCB);
                    break;
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes the panel at once, inside the click that triggered it.
    /// </summary>
    public void Close()
    {
        GameObject.DestroyImmediate(this.gameObject);
    }

    void Setup_Gacha_OverServant(Action onCloseCB , Action onContinueCB = null)
    {
        SetupBase(TITLE_SERVANT, DETAIL_SERVANT, GACHA_SERVANT);
        // Gacha callers get m_gachaBtn as their continue button. Other callers get m_continueBtn
        // instead, as in Setup_Other_OverServant and Setup_Other_OverEquip.
        SetupBase_Servant(m_gachaBtn , onCloseCB , onContinueCB);
    }

    void Setup_Gacha_OverServant_OverGift(Action onCloseCB , Action onContinueCB = null)
    {
        SetupBase(TITLE_SERVANT_GIFT, DETAIL_SERVANT, GACHA_GIFT);
        SetupBase_Servant(m_gachaBtn, onCloseCB, onContinueCB);
    }

    void Setup_Gacha_OverEquip(Action onCloseCB , Action onContinueCB = null)
    {
        SetupBase(TITLE_EQUIP, DETAIL_EQUIP, GACHA_EQUIP);
        SetupBase_Equip(m_gachaBtn , onCloseCB , onContinueCB);
    }

    void Setup_Gacha_OverEquip_OverGift(Action onCloseCB , Action onContinueCB = null)
    {
        SetupBase(TITLE_EQUIP_GIFT, DETAIL_EQUIP, GACHA_GIFT);
        SetupBase_Equip(m_gachaBtn, onCloseCB, onContinueCB);
    }

    void Setup_Other_OverServant(Action onCloseCB , Action onContinueCB = null)
    {
        SetupBase(TITLE_SERVANT, DETAIL_SERVANT, OTHER_SERVANT);
        SetupBase_Servant(m_continueBtn , onCloseCB , onContinueCB);
    }

    void Setup_Other_OverEquip(Action onCloseCB , Action onContinueCB = null)
    {
        SetupBase(TITLE_EQUIP, DETAIL_EQUIP, OTHER_EQUIP);
        SetupBase_Equip(m_continueBtn , onCloseCB , onContinueCB);
    }

    void Setup_OverGift(Action onCloseCB , Action onContinueCB = null)
    {
        // In the gift-only case no shortcut group is enabled, so m_btnGroup stays hidden from
        // SetupBtn and only the close and receive buttons appear.
        SetupBase(TITLE_GIFT, DETAIL_GIFT, OTHER_GIFT);
        SetBtnCallback(m_closeBtn , onCloseCB);
        SetBtnCallback(m_reciveBtn , onContinueCB);
    }

    void SetupBase(string title, string detail, string repletion)
    {
        // All buttons are hidden before the texts are written, so a panel that is set up again
        // keeps no buttons from an earlier layout.
        SetupBtn();
        m_titleTxt.text = title;
        m_detailTxt.text = detail;
        m_repletionTxt.text = repletion;
    }

    void SetupBase_Servant(Button continueBtn , Action onCloseCB , Action onContinueCB = null)
    {
        // SetupBtn has just hidden the equipment set, so the shared group ends up visible with
        // only the servant shortcuts in it.
        SetActiveServantBtn(true);
        SetBtnCallback(m_closeBtn , onCloseCB);
        SetBtnCallback(continueBtn , onContinueCB);
    }

    void SetupBase_Equip(Button continueBtn , Action onCloseCB , Action onContinueCB = null)
    {
        SetActiveEquipBtn(true);
        SetBtnCallback(m_closeBtn , onCloseCB);
        SetBtnCallback(continueBtn , onContinueCB);
    }

    void SetupBtn()
    {
        SetActiveServantBtn(false);
        SetActiveEquipBtn(false);
        SetActiveFrameBtn(false);
    }

    /// <summary>
    /// Both this method and SetActiveEquipBtn toggle the shared m_btnGroup, so whichever is called
    /// last decides whether the group is visible.
    /// </summary>
    void SetActiveServantBtn(bool isActive)
    {
        m_btnGroup.SetActive(isActive);
        m_servantPowerUpBtn.gameObject.SetActive(isActive);
        m_servatnSaleBtn.gameObject.SetActive(isActive);
        m_servantExtensionBtn.gameObject.SetActive(isActive);
    }

    void SetActiveEquipBtn(bool isActive)
    {
        m_btnGroup.SetActive(isActive);
        m_equipSaleBtn.gameObject.SetActive(isActive);
        m_equipExtensionBtn.gameObject.SetActive(isActive);
    }

    void SetActiveFrameBtn(bool isActive)
    {
        m_closeBtn.gameObject.SetActive(isActive);
        m_gachaBtn.gameObject.SetActive(isActive);
        m_continueBtn.gameObject.SetActive(isActive);
        m_reciveBtn.gameObject.SetActive(isActive);
    }

    void SetBtnCallback(Button btn, Action onClickCB)
    {
        btn.gameObject.SetActive(true);

        // Clearing the runtime listeners first means a repeated Setup replaces the earlier
        // callbacks instead of stacking them. The listeners then run in order: the callback,
        // Close, then the sound.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(
            () => { if (onClickCB != null) onClickCB(); }
            );
        btn.onClick.AddListener(
            () => { Close(); }
            );

        // The sound resource is resolved once, at setup, from the button's ButtonSetSe component,
        // which every frame button is expected to carry. The sound listener uses only this
        // captured value, not the panel's fields.
        var sound = SoundNameList.GetResource(btn.GetComponent<ButtonSetSe>().GetSE());
        btn.onClick.AddListener(
            () =>
            {
                SoundSystem.instance.Play(sound);
            }
        );
    }

    void Awake()
    {
        // These listeners are added once per instance and are never cleared, because
        // SetBtnCallback is only used on the frame buttons.
        m_servantPowerUpBtn.onClick.AddListener(
            () =>
            {
                SceneChanger.Instance.Change("Servant/PowerUp");
                Close();
            });

        m_servatnSaleBtn.onClick.AddListener(
            () =>
            {
                SceneChanger.Instance.Change("Servant/Sale");
                Close();
            });

        m_servantExtensionBtn.onClick.AddListener(
            () =>
            {
            });

        m_equipSaleBtn.onClick.AddListener(
            () =>
            {
            });

        m_equipExtensionBtn.onClick.AddListener(
            () =>
            {
            });
    }
}
