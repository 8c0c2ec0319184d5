/*
 * Stops one chosen BGM track and finishes at once, even when no resource exists for it.
 */
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Sound;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // BGMを指定して停止させる
    [ActionCategory("Scramble")]
    [Tooltip("BGM名を指定してBGMを停止させる")]
    public class Act_StopBGM : FsmStateAction
    {
        // 変更先
        public SoundNameList.BGM m_BGM;

        // スタート
        public override void OnEnter()
        {
            var soundResource = SoundNameList.GetResource(m_BGM);
            if(soundResource != null)
            {
                // Stops with true and a fade time of 0.
                SoundSystem.instance.Stop(soundResource, true, 0f);
            }

            Finish();
        }
    }
}
