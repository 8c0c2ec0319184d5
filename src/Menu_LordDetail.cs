/*
 * Fills a profile label and a flavor label, hiding any label whose text is null or empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Lib.Api;
using DG.Tweening;

public class Menu_LordDetail : MonoBehaviour
{
    [SerializeField]
    private Text m_ProfileText;
    [SerializeField]
    private Text m_FlavorText;
    private Button m_ModelViewButton;

    public void SetUp()
    {
        GetParameter();
    }

    private void GetParameter()
    {
        // Both strings stay empty here, so SetUp ends with both labels cleared and disabled.
        string profileText = string.Empty;
        string flavorText = string.Empty;

        SetText(profileText, flavorText);
    }

    public void SetText(string profile, string flavor)
    {
        SetParameter(m_ProfileText, profile);
        SetParameter(m_FlavorText, flavor);
    }

    protected void SetParameter(Text str, string setParam)
    {
        // A null label reference is skipped without throwing, and an empty value disables the Text
        // component instead of showing blank text.
        if (str == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(setParam))
        {
            str.text = setParam;
            str.enabled = true;
        }
        else
        {
            str.text = string.Empty;
            str.enabled = false;
        }

    }
}
