/*
 * Turns off the victory voice for the current battle by setting the controller's
 * tutorialWinVoiceOff flag. It finishes even when no controller exists.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scramble")]
	[Tooltip("[インゲーム専用]その戦闘での勝利ボイスOFF")]
	public class Act_WinVoiceOff : FsmStateAction
	{
		public override void OnEnter ()
		{
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if (igc != null)
            {
                igc.tutorialWinVoiceOff = true;
            }
            Finish();
		}
	}
}
