/*
 * Pairs a MenuParts_ButtonSwitch on the same object with two animation controllers, one for its on
 * button and one for its off button. Awake gives each controller the button code and its Button.
 * Later calls go to whichever controller matches the switch's current state, so Awake must run
 * before them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Game.Sound;

public class MenuParts_FooterButton : MonoBehaviour
{
	[SerializeField]
	Menu_Footer.eButton m_btnCode;
    [SerializeField]
    MenuParts_FooterButtonAnimation m_footerButtonAnimationOn;
	[SerializeField]
	MenuParts_FooterButtonAnimation m_footerButtonAnimationOff;
    [SerializeField]
    private CanvasGroup m_attentionBadge;

	private Scramble.Game.Common.MenuParts_ButtonSwitch m_buttonSwitch;


	/// <summary>
	/// This property fetches the component on demand, so it works before Awake. The other methods
	/// read the field directly and need Awake to have run.
	/// </summary>
	public Scramble.Game.Common.MenuParts_ButtonSwitch ButtonSwitch {
		get { 
			if (m_buttonSwitch == null)
			{
				m_buttonSwitch = GetComponent<Scramble.Game.Common.MenuParts_ButtonSwitch>();
			}

			return m_buttonSwitch; 
		}
	}

	void Awake()
	{
		m_buttonSwitch = GetComponent<Scramble.Game.Common.MenuParts_ButtonSwitch>();
        m_footerButtonAnimationOn.Setup(m_btnCode, m_buttonSwitch.GetButton(true));
        m_footerButtonAnimationOff.Setup(m_btnCode, m_buttonSwitch.GetButton(false));
	}

	public bool IsButtonActive()
	{
		return m_buttonSwitch.IsActiveButton;
	}

	public void SetCurrent(bool isCurrent)
	{
        GetFooterButtonAnimation().SetCurrent(isCurrent);
    }

	public bool IsPlaying()
	{
		return GetFooterButtonAnimation().IsPlaying();
	}

    public void SetVisibleAttentionBadge(bool visible)
    {
        // Only the alpha changes; the badge's raycast and interaction settings are left as they
        // are.
        m_attentionBadge.alpha = visible ? 1f : 0f;
    }

	private MenuParts_FooterButtonAnimation GetFooterButtonAnimation()
	{
		// IsActiveButton reports the switch's default value until the switch has run its Setup.
		return m_buttonSwitch.IsActiveButton ? m_footerButtonAnimationOn : m_footerButtonAnimationOff;
	}

	public Menu_Footer.eButton GetBtnCode()
	{
		return this.m_btnCode;
	}
}
