/*
 * Subclass of ConfirmWindow that adds no members or behaviour of its own.
 */
using UnityEngine;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Sound;

namespace Scramble.InGame.View
{
	public class ConfirmRetireWindow : ConfirmWindow
	{
	}
}
