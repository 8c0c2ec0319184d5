/*
 * Serializable options for opening the guild scene. isJoinedGuild is computed and reads false when
 * no user data exists.
 */
using Scramble.Game.Master;
using System;

[Serializable]
public class SceneRoot_Guild_InitData
{
	public bool isEventActive;

	public SceneRoot_Guild.TabState lastOpenTab;

	public SceneRoot_Guild.TabState forceOpenTab = SceneRoot_Guild.TabState.None;

	public bool isJoinedGuild
	{
		get
		{
			UserData myUserData = GuildBase.GetMyUserData();
			return myUserData != null && myUserData.IsJoinedGuild();
		}
	}
}
