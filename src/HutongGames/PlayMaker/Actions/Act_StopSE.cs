/*
 * Stops a chosen sound effect after a delay, using the coroutine that BasePlay starts in OnEnter.
 */
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // SE停止
    [ActionCategory("Scramble")]
    [Tooltip("SE名を指定してSEを停止させる")]
    public class Act_StopSE : BasePlay
    {
        public SoundNameList.SE m_SE;

        // コルーチン
        protected override IEnumerator PlayIE()
        {
            // m_duration comes from BasePlay; a value of 0 still yields once before stopping.
            yield return new WaitForSeconds(m_duration);
            var soundResource = SoundNameList.GetResource(m_SE);
            if(soundResource != null)
            {
                SoundSystem.instance.Stop(soundResource, true, 0f);
            }
            // Finishes whether or not a resource was found for m_SE.
            Finish();
        }
    }
}
