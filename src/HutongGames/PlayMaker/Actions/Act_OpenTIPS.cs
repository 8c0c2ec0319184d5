/*
 * Shows a tip chosen by ID on the loading screen, and optionally fires an event after a set time.
 * OnEnter sets up the tip and, for a positive WaitTime, starts a coroutine that waits and then
 * calls OnEndTime. With WaitTime 0 this action sends no finish event and does not finish itself.
 */
using Norberex.BaseSystem.Scene;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scramble")]
	public class Act_OpenTIPS : FsmStateAction
	{
        [RequiredField]
        public FsmInt TIPSId;
        [RequiredField]
        [Title("表示時間(0で無制限)")]
        public FsmFloat WaitTime;
        public FsmEvent FinishEvent;

        public override void OnEnter()
        {
            Menu_NowLoading.Instance.Setup_TipsWithID(TIPSId.Value);

            if (WaitTime.Value > 0)
            {
                StartCoroutine(CoWaitView());
            }
        }

        /// <summary>
        /// Waits WaitTime seconds, measured with WaitForSeconds and so subject to Time.timeScale,
        /// then ends the action.
        /// </summary>
        private IEnumerator CoWaitView()
        {
            yield return new WaitForSeconds(WaitTime.Value);
            OnEndTime();
        }

        /// <summary>
        /// Sends FinishEvent before Finish so that the transition is raised from this state.
        /// </summary>
        public void OnEndTime()
        {
            Fsm.Event(FinishEvent);
            Finish();
        }
	}
}
