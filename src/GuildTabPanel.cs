/*
 * Tab panel that holds a reference to the guild scene root.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

public class GuildTabPanel : TabPanel {
	
	public SceneRoot_Guild sceneRoot_GuildRef;
}
