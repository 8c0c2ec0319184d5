/*
 * Fills a card's single-ability panel from its limit-break count. The count, capped at 5, picks
 * the description. At zero, the panel gets a locked look with a shield, a grayscale background and
 * a white title. Otherwise, the title gains a level suffix and its set color, and the condition
 * text points to the next break. If the unit has no single ability, nothing is changed, so the
 * panel keeps its previous contents.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuParts_ServantStatusAbility : MonoBehaviour {

	//! @brief 背景イメージ
	[SerializeField]
	private ScrambleImage m_BackGroundImage			= null;

	[Header("テキスト")]
	//! @brief タイトルText
	[SerializeField]
	private Text m_TitleText;
	//! @brief タイトルtextのcolor
	[SerializeField]
	private Color m_TitleTextColor;

	//! @brief 詳細Text
	[SerializeField]
	private Text m_DetailText;

	//! @brief 解放条件Text
	[SerializeField]
	private Text m_OpenConditionText;

	//! @brief 次の解放条件Text
	[SerializeField]
	private Text m_NextConditionText;

	//! @brief 未開放時のshield
	[SerializeField]
	private GameObject m_NotOpenShield;

	private Scramble.Game.Master.UserCardData m_nowUserData;
	private Scramble.Game.Master.CardMasterData m_nowMasterData;

	/// <summary>
	/// SetData
	/// </summary>
	/// <param name="userData">UserCardData</param>
	/// <param name="masterData">CardMasterData</param>
	public void Setup( Scramble.Game.Master.UserCardData userData, Scramble.Game.Master.CardMasterData masterData )
	{
		Scramble.Game.Master.SingleAbilityMasterData ability = masterData.GetUnitMaster().GetSingleAbility();

		if( ability == null )
		{
			return;
		}

		// Counts above the cap are clamped, e.g. 7 becomes 5 and 3 stays 3.
		int nowLimitBreak = userData.limit_break >= 5 ? 5 : userData.limit_break;
		m_TitleText.text = ability.quest_ability_title;
		m_DetailText.text = ability.GetAbilityDescription( nowLimitBreak );

		//限界突破を行っていない場合
		if ( nowLimitBreak == 0 )
		{
			m_NotOpenShield.SetActive(true);
			m_BackGroundImage.grayscaleMode = true;
			m_TitleText.color = new Color( 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f );
			m_OpenConditionText.text = "限界突破を１回行うと開放";
			m_NextConditionText.text = "解放条件:";
		}
		else
		{
			// Appended with no space, e.g. a limit-break count of 3 adds "Lv.3" straight after the
			// title.
			m_TitleText.text += "Lv." + nowLimitBreak;
			m_NotOpenShield.SetActive(false);
			m_BackGroundImage.grayscaleMode = false;
			m_TitleText.color = m_TitleTextColor;
			m_OpenConditionText.text = "次の限界突破でさらなる強化";
			m_NextConditionText.text = "強化条件:";

			// At the cap there is no further break, so the next-condition text becomes dashes.
			if(nowLimitBreak >= 5)
			{
				m_OpenConditionText.text = "--";
			}
		}
	}
}
