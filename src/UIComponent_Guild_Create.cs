/*
 * Drives the guild form used both to create a guild and to edit the player's guild, gathering the
 * inputs into postData and passing them to a callback supplied by the caller. Awake sets input
 * length limits from constant master data. Init must run before any button is used, because it
 * creates postData, picks the button for the mode and, in edit mode, copies the current guild into
 * postData and the inputs. On submit, GetPostData reads every input into postData, IsPostDataValid
 * checks it and shows a dialog listing problems, and only a valid form reaches the callback.
 */
using CommonLib.Data;
using Norberex.BaseSystem.AB;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//--------------------------------------
/// UIComponent_Guild_Create
//--------------------------------------
public class UIComponent_Guild_Create : MonoBehaviour
{
    #region Parameter
    /// <summary>
    /// Init uses this to choose between the edit and create buttons, and between starting from the
    /// player's guild or from blank defaults.
    /// </summary>
    public enum ViewMode
    {
        Guild_Create,
        Guild_Edit,
    }
    [SerializeField] private ViewMode viewMode;
    #region Static
    /// <summary>
    /// Text written into an empty minimum point field when the form is submitted.
    /// </summary>
    private static int PointLimit_Default = 0;
    #endregion

    #region View
    public GuildIconSelectListView guildIconSelectViewRef;

    //Input
    public InputField input_guildName;
    public Button input_button_OpenIconList;
    public ListItemGuildIconSelect iconSelect;
    public Dropdown input_dropdown_guildType;
    public InputField input_pointLimit;
    public InputField input_guildDescption;
    public Dropdown input_guildLocation;
    public ToggleGroup input_IfNeedApply;
    public Toggle input_needApply;
    public Toggle input_noNeedApply;
    public Button button_create;
    public Text button_create_txt;
    public Button button_edit;
    public Text button_edit_txt;
    public Text txt_GuildCreateCost;
    public GameObject view_guildCreateCost;
    #endregion

    #region Param
    /// <summary>
    /// Created by Init. The point handler and OnIconSelect write to it while the player edits, and
    /// GetPostData overwrites the remaining fields on submit.
    /// </summary>
    public GuildsCreateRequestJob.ReqParam postData { get; set; } //ギルド作成次に渡すparam.
    /// <summary>
    /// Set only in create mode from the guild_create_cost constant. It stays 0 in edit mode or when
    /// the constant is absent.
    /// </summary>
    public int guildCreateCostStone { get; set; }
    #endregion

    #region Delegate
    /// <summary>
    /// Receives postData only after IsPostDataValid passes. When it is null, submitting stops after
    /// validation.
    /// </summary>
    public Action<GuildsCreateRequestJob.ReqParam> OnSummbitRequest;
    #endregion
    #endregion

    #region Unity Event
    private void Awake()
    {
        // Rich text is turned off so that markup typed by the player shows as plain characters.
        input_pointLimit.textComponent.supportRichText = false;
        input_guildName.textComponent.supportRichText = false;
        input_guildDescption.textComponent.supportRichText = false;

        input_guildName.onValueChanged.AddListener((newValue) => { OnGuildNamChanged(newValue); });
        input_guildDescption.onValueChanged.AddListener((newValue) => { OnGuildDescriptionChanged(newValue); });

        //文字数制限の入力初期化.
        var characterLimit = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("guild_name_limit") as ConstantMasterData;
        if (characterLimit != null)
        {
            // Each limit is applied only when its constant exists, and the constant's value must
            // parse as an integer or int.Parse throws.
            input_guildName.characterLimit = int.Parse(characterLimit.value);
        }
        var descriptionLimit = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("guild_description_limit") as ConstantMasterData;
        if (descriptionLimit != null)
        {
            input_guildDescption.characterLimit = int.Parse(descriptionLimit.value);
        }
    }
    #endregion

    #region Data
    public void Init(ViewMode pViewMode, Action<GuildsCreateRequestJob.ReqParam> pOnSummbitRequest)
    {
        viewMode = pViewMode;
        OnSummbitRequest = pOnSummbitRequest;
        postData = new GuildsCreateRequestJob.ReqParam();
        input_button_OpenIconList.onClick.AddListener(() =>
        {
            ShowGuildIconListView();//CB用暫定.
        });

        // These option lists are what GetPostData reads through the caption text and what
        // SetPostDataToView indexes into.
        input_dropdown_guildType.options = GuildBase.GetOptionData_GuildTypes();
        input_guildLocation.options = GuildBase.GetOptionData_GuildLocations();

        if (viewMode == ViewMode.Guild_Edit)
        {
            button_edit.gameObject.SetActive(true);
            button_create.gameObject.SetActive(false);
            button_edit.onClick.AddListener(OnClickCreateGuild);//クリック時の処理を統一する.
            button_create_txt.text = "変更する";
            
            // Edit mode copies the current guild into postData first; SetPostDataToView then
            // mirrors it into the inputs.
            GuildBase guildInfo = GuildBase.GetMyGuildInfo();

            postData.name = guildInfo.GetName_WithCharLimit();
            postData.emblem_id = guildInfo.emblem_id;
            postData.activity_type = guildInfo.activity_type;
            postData.need_lower_ranking_point = guildInfo.need_lower_ranking_point;
            postData.description = guildInfo.description;
            postData.guild_location_id = guildInfo.guild_location_id;
            postData.approval_type = guildInfo.approval_type;

            SetPostDataToView();
        }
        else
        {
            button_edit.gameObject.SetActive(false);
            button_create.gameObject.SetActive(true);
            button_create.onClick.AddListener(OnClickCreateGuild);
            button_create_txt.text = "作成する";
            // Create mode starts with type option 0 and location option 1, the same defaults that
            // ResetUserInput restores.
            input_dropdown_guildType.value = 0;
            input_guildLocation.value = 1;

            var constant_GuildCreateCost = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("guild_create_cost") as ConstantMasterData;
            if(constant_GuildCreateCost != null)
            {
                txt_GuildCreateCost.text = "" + constant_GuildCreateCost.value;
                guildCreateCostStone = int.Parse(constant_GuildCreateCost.value);
            }
        }


        //最低対戦スコアの初期化.
        input_pointLimit.characterLimit = 5;
        // The field takes up to five characters of integer input, and the value handler then
        // clamps the number to 0..GuildBase.RankPoint_Max.
        input_pointLimit.contentType = InputField.ContentType.IntegerNumber;
        input_pointLimit.onValueChanged.AddListener((newValue) => { OnInputChanged_GuildNeedLowerPoint(newValue); });
        if (input_pointLimit.placeholder != null && input_pointLimit.placeholder is Text)
        {
            (input_pointLimit.placeholder as Text).text = "タップで入力";
        }
    }

    /// <summary>
    /// Trims the name to GuildBase.MaxNameCount, converts breaking spaces to non-breaking ones, and
    /// writes each result back into the field.
    /// </summary>
    void OnGuildNamChanged(string newValue)
    {
        // 文字数制限.
        input_guildName.text = TextUtil.LimitCharacter(newValue, GuildBase.MaxNameCount);

        input_guildName.text = TextUtil.ChangeBreakSpaceToNoneBreakSpace(input_guildName.text);
    }

    void OnGuildDescriptionChanged(string newValue)
    {
        // Reads the field's current text rather than newValue and writes the converted text back.
        input_guildDescption.text = TextUtil.ChangeBreakSpaceToNoneBreakSpace(input_guildDescption.text);
    }

    void OnInputChanged_GuildNeedLowerPoint(string newValue)
    {
        // Clearing the field does nothing here, so postData keeps the last accepted value until
        // GetPostData runs.
        if (!string.IsNullOrEmpty(newValue))
        {
            //先頭の0を削除
            string newText = newValue;
            // Removes leading zeros but keeps at least one character: "007" becomes "7", and "000"
            // becomes "0".
            while (newText.Length > 1 && newText.StartsWith("0"))
            {
                newText = newText.Remove(0, 1);
            }
            input_pointLimit.text = "" + newText;

            CheckAndUpdate_Inut_pointLimit();
        }
    }

    void CheckAndUpdate_Inut_pointLimit(bool IsSetDefaultWhenNull = false)
    {
        if (!string.IsNullOrEmpty(input_pointLimit.text))
        {
            int number;
            // A parsed value is clamped, written back and stored; for example, -12 becomes 0. Text
            // that fails to parse is reset to "0" without updating postData.
            if (int.TryParse(input_pointLimit.text, out number))
            {
                number = Mathf.Clamp(number, 0, GuildBase.RankPoint_Max);
                input_pointLimit.text = "" + number;
                postData.need_lower_ranking_point = number;
            }
            else
            {
                input_pointLimit.text = "" + 0;
            }
        }
        else if(IsSetDefaultWhenNull)
        {
            // Only submission passes true, which fills an empty field with PointLimit_Default.
            input_pointLimit.text = "" + PointLimit_Default;
        }
    }

    public void OnClickCreateGuild()
    {
        // The inputs are read into postData first, so validation and the callback both see the
        // current form.
        GetPostData();
        if( IsPostDataValid() && OnSummbitRequest != null )
        {
            OnSummbitRequest(postData);//ギルド作成リクエスター.
        }
    }

    public void OnIconSelect(ListItemGuildIconSelect selectIcon)
    {
        // The preview and emblem_id change together; GetPostData does not read emblem_id back from
        // the view.
        iconSelect.Init(selectIcon.id, guildIconSelectViewRef.iconSpriteListRef);
        postData.emblem_id = selectIcon.id;
    }
    #endregion

    #region Mehtod
    void GetPostData()
    {
        postData.name = TextUtil.LimitCharacter(input_guildName.text, GuildBase.MaxNameCount);
        // Type and location ids are looked up from the selected caption text rather than from the
        // dropdown index.
        postData.activity_type = GuildBase.GetID_GuildTypes(input_dropdown_guildType.captionText.text);
        CheckAndUpdate_Inut_pointLimit(true);
        if (string.IsNullOrEmpty(input_guildDescption.text))
        {
            // A null or empty description is stored as String.Empty.
            input_guildDescption.text = String.Empty;
        }
        postData.description = input_guildDescption.text;
        postData.guild_location_id = GuildBase.GetID_GuildLocations(input_guildLocation.captionText.text);
        // Approval type 1 means the need-apply toggle is on; otherwise 2 is sent.
        postData.approval_type = input_needApply.isOn ? 1 : 2;
    }

    /// <summary>
    /// Restores the create-mode defaults, including emblem 1. postData stays null until Init runs,
    /// which is why it is checked.
    /// </summary>
    public void ResetUserInput()
    {
        input_guildName.text = String.Empty;
        input_dropdown_guildType.value = 0;
        input_pointLimit.text = String.Empty;
        input_guildDescption.text = String.Empty;
        input_guildLocation.value = 1;
        input_needApply.isOn = false;
        input_noNeedApply.isOn = true;
        iconSelect.Init(1, guildIconSelectViewRef.iconSpriteListRef);
        if (postData != null)
        {
            postData.emblem_id = 1;
        }
    }

    void SetPostDataToView()
    {
        input_guildName.text = postData.name;
        input_pointLimit.text = "" + postData.need_lower_ranking_point;
        input_guildDescption.text = postData.description;
        // Mirrors GetPostData: approval type 1 turns on the need-apply toggle, and any other value
        // turns on the other toggle.
        if (postData.approval_type == 1)
        {
            input_needApply.isOn = true;
            input_noNeedApply.isOn = false;
        }
        else
        {
            input_needApply.isOn = false;
            input_noNeedApply.isOn = true;
        }

        input_dropdown_guildType.value = postData.activity_type - 1;//Option_NoSelect = 0があるのでさかのぼった値にする.
        input_guildLocation.value = postData.guild_location_id - 1;

        iconSelect.Init(postData.emblem_id, guildIconSelectViewRef.iconSpriteListRef);
    }

    bool IsPostDataValid()
    {
        string InvaridMessage = "";

        // Messages collect one per line. An emblem_id of 0 is not treated as an error; it silently
        // becomes 1.
        if (string.IsNullOrEmpty(postData.name))
        {
            InvaridMessage = InvaridMessage + "「ギルド名」を入力してください。" + "\n";
        }
        if (postData.need_lower_ranking_point < 0)
        {
            InvaridMessage = InvaridMessage + "「最低対戦ランクポイント」に正しい数字を入力してください。" + "\n";
        }
        if (postData.emblem_id == 0)
        {
            postData.emblem_id = 1;
        }

        // Drops the final newline, so two problems give two lines with no trailing break.
        if(InvaridMessage.EndsWith("\n"))
        {
            InvaridMessage = InvaridMessage.Remove(InvaridMessage.Length - 1, 1);
        }
        if (!string.IsNullOrEmpty(InvaridMessage))
        {
            ScrambleDialogUtil.ShowCommonDialog_Simple("入力チェック", InvaridMessage, "閉じる", null, 400f);
        }

        // True only when no message was added.
        return string.IsNullOrEmpty(InvaridMessage);
    }
    #endregion

    #region GuildIconList
    [ContextMenu("Show Guild Icon ListView")]
    public void ShowGuildIconListView()
    {
        // Opens the emblem dialog with OnIconSelect as its result callback. ContextMenu also lets
        // this be run from the Inspector.
        ScrambleDialogUtil.ShowDialog_GuildEmblemSelect(OnIconSelect);
    }
    [ContextMenu("Hidden Guild Icon ListView")]
    public void HideGuildIconListView()
    {
    }

    public IEnumerator ShowGuildIconListViewCR(bool isShow)
    {
        yield break;
    }
    #endregion
}
