/*
 * Holds the widgets of the guild search form and, in Start, gives them their labels, default
 * values, ranges and change sounds. The search tab reads these widgets directly when it builds its
 * request. The search button forwards to guildView_search_Ref, which the tab assigns in its own
 * Start. The member-count inputs limit each other while a button is held, but the rank inputs do
 * not, so an inverted rank range is left for the tab's validation.
 */
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Api;
using System.Linq;
using CommonLib.UI.UGUILibrary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SceneRoot_GuildView_Search_ConditionView : MonoBehaviour
{
    public Button btn_Search;

    public UnfoldViewBase unfolderView_Condition;
    public InputField input_guildName;
    public RangeNumberInput input_range_memberCount_min;
    public RangeNumberInput input_range_memberCount_max;
    public RangeNumberInput input_range_rankPoint_min;
    public RangeNumberInput input_range_rankPoint_max;
    public Dropdown input_dropdown_guildType;
    public Dropdown input_guildLocation;
    public ToggleGroup input_needApplyOption;
    public Toggle input_ignoreNeedApply;
    public Toggle input_needApply;
    public Toggle input_noNeedApply;
    public MenuParts_ButtonSwitch btnSwitch_Joinable;
    public Toggle input_Joinable;
    public SceneRoot_GuildView_Search guildView_search_Ref { get; set; }

    // Use this for initialization
    void Start()
    {
        //ギルド名の入力ではタグを使用しない
        input_guildName.textComponent.supportRichText = false;

        /////////////////////////////////////////////////
        //	とりあえず「参加可能」を「加入可能」へ変更
        Text[] joinableTexts = input_Joinable.transform.parent.GetComponentsInChildren<Text>();
        // Replaces "参加" with "加入" in every Text under the joinable toggle's parent, including any
        // sibling labels.
        if (joinableTexts != null && joinableTexts.Length > 0)
        {
            for (int i = 0; i < joinableTexts.Length; i++)
            {
                if (joinableTexts[i].text.Contains("参加"))
                {
                    joinableTexts[i].text = joinableTexts[i].text.Replace("参加", "加入");
                }
            }
        }

        // The joinable filter starts switched on.
        input_Joinable.isOn = true;
        ///////////////////////////////////////////////////

        input_dropdown_guildType.options = GuildBase.GetOptionData_GuildTypes(true);
        // Both dropdowns start on their first option.
        input_dropdown_guildType.value = 0;

        input_guildLocation.options = GuildBase.GetOptionData_GuildLocations(true);
        input_guildLocation.value = 0;

        // Both member inputs allow 1 to MemberCount_Max, and they start at the two ends of that
        // range.
        input_range_memberCount_min.SetRange(1, GuildBase.MemberCount_Max);
        input_range_memberCount_max.SetRange(1, GuildBase.MemberCount_Max);
        input_range_memberCount_min.SetNumberValue(1);
        input_range_memberCount_max.SetNumberValue(GuildBase.MemberCount_Max);
        // While a button is held, each input is clamped by the other: min may not exceed the
        // current max, and max may not go below the current min. For example, with max at 20 and
        // min at 5, min is limited to 1..20 and max to 5..MemberCount_Max.
        input_range_memberCount_min.OnButtonPressingCheckRange = () =>
        {
            input_range_memberCount_min.SetRange(1, input_range_memberCount_max.NumberValue);
            input_range_memberCount_max.SetRange(input_range_memberCount_min.NumberValue, GuildBase.MemberCount_Max);
        };
        input_range_memberCount_max.OnButtonPressingCheckRange = () =>
        {
            input_range_memberCount_max.SetRange(input_range_memberCount_min.NumberValue, GuildBase.MemberCount_Max);
            input_range_memberCount_min.SetRange(1, input_range_memberCount_max.NumberValue);
        };
        input_range_memberCount_min.OnChangeValue = (float newVal, float oldVal) =>
        {
            OnPlayValueChangeSe();
        };
        input_range_memberCount_max.OnChangeValue = (float newVal, float oldVal) =>
        {
            OnPlayValueChangeSe();
        };
        // Rank inputs span 0 to RankPoint_Max and start at the two ends of that range.
        input_range_rankPoint_min.SetRange(0, GuildBase.RankPoint_Max);
        input_range_rankPoint_max.SetRange(0, GuildBase.RankPoint_Max);
        input_range_rankPoint_min.SetNumberValue(0);
        input_range_rankPoint_max.SetNumberValue(GuildBase.RankPoint_Max);
        input_range_rankPoint_min.OnChangeValue = (float newVal, float oldVal) =>
        {
            OnPlayValueChangeSe();
        };
        input_range_rankPoint_max.OnChangeValue = (float newVal, float oldVal) =>
        {
            OnPlayValueChangeSe();
        };
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPlayValueChangeSe()
    {
        // Stops the same sound effect before playing it, so rapid value changes restart the sound
        // rather than layer it.
        SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.BUTTON_CHANGE_VALUE), true, 0f);
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.BUTTON_CHANGE_VALUE));
    }

    public void OnClickSearch()
    {
        // Relies on guildView_search_Ref being set; the tab's validation and request run there.
        guildView_search_Ref.OnClickSearchButton();
    }
}
