/*
 * Opens the tutorial tips window with a list of tip IDs and finishes once the window reports that
 * it has closed. OnEnter hands the array to TutorialTipsManager, and OnUpdate polls its static
 * IsOpen flag each frame.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scramble")]
	public class Act_OpenTutorialTIPS : FsmStateAction
    {
        [RequiredField]
        public int[] TIPSId;

        public FsmEvent FinishEvent;

        public override void Reset()
        {
            FinishEvent = null;
        }

        public override void OnEnter()
        {
            TutorialTipsManager.Open(TIPSId);
        }

        public override void OnUpdate()
        {
            // Closing the tips window, by whatever means, is what fires FinishEvent.
            if(!TutorialTipsManager.IsOpen)
            {
                Fsm.Event(FinishEvent);
                Finish();
            }
        }
    }
}
