/*
 * Base for delayed sound actions. OnEnter starts the PlayIE coroutine, and each subclass overrides
 * it to wait m_duration seconds, act, and then call Finish itself.
 */
using System.Collections;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class BasePlay : FsmStateAction
    {
        // 待機時間
        public float m_duration;

        // スタート
        public override void OnEnter()
        {
            StartCoroutine(PlayIE());
        }

        // コルーチン
        protected virtual System.Collections.IEnumerator PlayIE()
        {
            yield return null;
        }
    }
}
