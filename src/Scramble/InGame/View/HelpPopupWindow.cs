/*
 * Dialog that exposes a public close button reference for other code to wire up.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Sound;

namespace Scramble.InGame.View
{
	public class HelpPopupWindow : DialogBase 
	{
		public Button closeButton;
	}
}
