/*
 * Plays a chosen BGM track on loop and finishes in the same frame.
 */
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Sound;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // BGMを指定して再生させる
    [ActionCategory("Scramble")]
    [Tooltip("BGM名を指定してBGMを再生させる")]
    public class Act_PlayBGM : FsmStateAction
    {
        // 変更先
        public SoundNameList.BGM m_BGM;

        // スタート
        public override void OnEnter()
        {
            var soundResource = SoundNameList.GetResource(m_BGM);
            if(soundResource != null)
            {
                // Forces looping on the looked-up resource before it is handed to SoundSystem.
                soundResource.isLoop = true;
                SoundSystem.instance.Play(soundResource, null, 0f);
            }

            // Finishes even when no resource exists for the chosen BGM value.
            Finish();
        }
    }
}
