/*
 * Plays a chosen sound effect after a delay, using the coroutine that BasePlay starts in OnEnter.
 */
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // SE再生
    [ActionCategory("Scramble")]
    [Tooltip("SE名を指定してSEを再生させる")]
    public class Act_PlaySE : BasePlay
    {
        public SoundNameList.SE m_SE;

        // コルーチン
        protected override IEnumerator PlayIE()
        {
            // m_duration comes from BasePlay; a value of 0 still yields once before playing.
            yield return new WaitForSeconds(m_duration);
            var soundResource = SoundNameList.GetResource(m_SE);
            if(soundResource != null)
            {
                SoundSystem.instance.Play(soundResource, null, 0f);
            }

            // Finishes whether or not a resource was found for m_SE.
            Finish();
        }
    }
}
