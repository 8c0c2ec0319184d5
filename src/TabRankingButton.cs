/*
 * Tab button that shows its active state by swapping the background sprite and the label color
 * between serialized on and off values. Init and UpdateView only delegate to the base class.
 */
using System;
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using UnityEngine.UI;


public class TabRankingButton : TabButton
{
    [SerializeField]
    private Image m_buttonImage;


        [SerializeField]
    private Sprite m_onButtonSprite;

    [SerializeField]
    private Sprite m_offButtonSprite;

    [SerializeField]
    private Color m_onColor;

    [SerializeField]
    private Color m_offColor;



    public override void Init(TabViewItem pTabView, Action<TabViewItem> OnClickTabButton)
    {
        base.Init(pTabView, OnClickTabButton);
    }

    public override void UpdateView()
    {
        base.UpdateView();
    }

    public override void SetActive(bool isActive)
    {
        // SetActive does not call the base implementation. It sets only the sprite and the tabName
        // color from the flag.
        m_buttonImage.sprite = isActive ? m_onButtonSprite : m_offButtonSprite;

        tabName.color = isActive ? m_onColor : m_offColor;
    }

    public override void DestroySelf()
    {
        GameObject.Destroy(this.gameObject);
    }
}
