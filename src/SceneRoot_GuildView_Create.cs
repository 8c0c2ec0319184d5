/*
 * Guild creation tab panel. Init clears the creation form and puts it in create mode. A submitted
 * request is passed, together with this panel, to the parent guild scene.
 */
using CommonLib.UI.UGUILibrary;

public class SceneRoot_GuildView_Create : GuildTabPanel
{
	public UIComponent_Guild_Create uicom_guildCreate;

	public override void UpdateView()
	{
		if (tabItemView != null)
		{
			SetActive(tabItemView.IsActive);
		}
	}

	public override void Init(TabViewItem pTabView)
	{
		base.Init(pTabView);
		uicom_guildCreate.ResetUserInput();
		uicom_guildCreate.Init(UIComponent_Guild_Create.ViewMode.Guild_Create, OnSummbitRequestCreate);
	}

	private void OnSummbitRequestCreate(Scramble.Game.Api.GuildsCreateRequestJob.ReqParam pPostData)
	{
		sceneRoot_GuildRef.OnSummbitRequestCreate(pPostData, this);
	}
}
