/*
 * Activates or deactivates a target GameObject, either the FSM owner or a chosen object, and
 * finishes at once.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // 指定したGameObjectのアクティブをOn/Offさせる
	[ActionCategory("Scramble")]
	[Tooltip("指定したGameObjectのアクティブをOn/Offさせる")]
	public class Act_SetGameObjectActive : FsmStateAction
	{
		public FsmOwnerDefault m_target;
		public bool m_isActive;

		public override void Reset()
		{
			m_target = null;
			m_isActive = false;
		}
		
		public override void OnEnter ()
		{
			// GetOwnerDefaultTarget resolves the field to either the owner object or the
			// explicitly chosen one.
			var go = Fsm.GetOwnerDefaultTarget(m_target);
			go.SetActive(m_isActive);
			Finish();
		}
	}
}
