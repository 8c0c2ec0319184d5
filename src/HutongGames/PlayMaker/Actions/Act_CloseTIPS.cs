/*
 * Hides the loading screen's tips display by calling Deactive(true) on the Menu_NowLoading
 * singleton when the state is entered.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scramble")]
	public class Act_CloseTIPS : FsmStateAction
	{
        public override void OnEnter()
        {
            Menu_NowLoading.Instance.Deactive(true);
        }
	}
}
