/*
 * Shows the detail of one icon or title. Setup hides both previews, then shows either the icon or
 * the title plate for the given ID. It copies that item's name and description from the matching
 * master data. The close button, wired once in Start, closes through the base dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイコン、称号詳細ダイアログ
/// </summary>
public class DialogIconTitleGetDiscription : CommonLib.UI.UGUILibrary.DialogBase
{
	[SerializeField]
	private UserIcon m_Icon;

	[SerializeField]
	private UserTitlePlate m_TitlePlate;

	[SerializeField]
	private Text m_ItemNameText;

	[SerializeField]
	private Text m_DescriptionText;

	[SerializeField]
	private Button m_CloseButton;

	void Start()
	{
		this.m_CloseButton.onClick.AddListener(() =>
		{
			base.OnClose(this.m_CloseButton.gameObject);
		});
	}

	private void InitWindow()
	{
		this.m_Icon.gameObject.SetActive(false);
		this.m_TitlePlate.gameObject.SetActive(false);
	}

	public void Setup(bool isIcon, int id)
	{
		this.Init();

		this.InitWindow();

		// The ID is looked up in the icon master when isIcon is true and in the title master when
		// it is false.
		if (isIcon)
		{
			this.m_Icon.gameObject.SetActive(true);
			this.m_Icon.Setup(id);
			var masterData = Scramble.Game.Master.IconMasterData.GetMaster(id);
			this.m_ItemNameText.text = masterData.name;
			this.m_DescriptionText.text = masterData.description;
		}
		else
		{
			this.m_TitlePlate.gameObject.SetActive(true);
			this.m_TitlePlate.Setup(id);
			var masterData = Scramble.Game.Master.TitleMasterData.GetMaster(id);
			this.m_ItemNameText.text = masterData.name;
			this.m_DescriptionText.text = masterData.description;
		}
	}
}
