/*
 * Stops all BGM currently playing, with an optional fade length in seconds, and finishes at once.
 */
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Sound;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    // 再生中のBGMを全て停止させる
    [ActionCategory("Scramble")]
    [Tooltip("今再生されているBGMを全て停止")]
    public class Act_StopAllBGM : FsmStateAction
    {
        // フェード有効時間
        public float m_fadeDurationSec;

        public override void Reset()
        {
            m_fadeDurationSec = 0f;
        }

        // スタート
        public override void OnEnter()
        {
            // The fade duration is passed straight through; with 0 no fade time is given.
            SoundSystem.instance.StopAll(false, m_fadeDurationSec);

            Finish();
        }
    }
}
