/*
 * Switches to the "ScenarioUtage" scene to run a named scenario file and passes a scene key, the
 * file name and an event name as scene-change arguments. It finishes right after requesting the
 * change.
 */
using Norberex.BaseSystem.Scene;
using System.Collections.Generic;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Scramble")]
    public class Act_ScenarioStart : FsmStateAction
    {
        [RequiredField]
        public FsmString ScenarioName;

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            var arguments = new Dictionary<string, object>();
            arguments.Add("scene", "Tutorial");
            arguments.Add("filename", ScenarioName.Value);
            // The event name is passed as data to the scenario scene; this action does not send it
            // itself.
            arguments.Add("playMakerEvent", "ScenarioComplete");

            SceneChanger.Instance.Change("ScenarioUtage", arguments);
            Finish();
        }


    }
}
