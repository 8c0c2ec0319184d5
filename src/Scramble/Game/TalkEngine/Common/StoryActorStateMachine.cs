/*
 * Animator state behaviour that restores one animator parameter when its state exits. The
 * parameter named by m_torrigerStateName is set to m_defaultValue, parsed according to
 * m_parameterType, and a Trigger parameter is reset instead. Nothing happens unless the name, the
 * type and the default value are all set. The name's hash is computed on first use and cached.
 */
using UnityEngine;

namespace Scramble.Game.TalkEngine.Common
{
	public class StoryActorStateMachine : StateMachineBehaviour {
		
		public string m_torrigerStateName;
		public AnimatorControllerParameterType m_parameterType;
		public string m_defaultValue;
		/// <summary>
		/// -1 means the name has not been hashed yet.
		/// </summary>
		private int m_torrigerStateID = -1;
		
		private int torrigerStateID {
			get {
				if (m_torrigerStateID == -1) {
					m_torrigerStateID = Animator.StringToHash (m_torrigerStateName);
				}
				return m_torrigerStateID;
			}
		}
		
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if (string.IsNullOrEmpty (m_torrigerStateName)) {
				return;
			}
			// AnimatorControllerParameterType has no member with value 0, so 0 means the type was
			// left at its default and never chosen.
			if ((int)m_parameterType == 0) {
				return;
			}
			// This check applies to Trigger too, even though a Trigger never reads the value.
			if (string.IsNullOrEmpty (m_defaultValue)) {
				return;
			}
			SetValue (animator, stateInfo, layerIndex);
		}
		
		private void SetValue(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			switch (m_parameterType) {
			case AnimatorControllerParameterType.Bool:
				// Parse throws FormatException if the text does not fit the type, for example
				// "yes" for Bool. Single.Parse uses the current culture.
				animator.SetBool (torrigerStateID, System.Boolean.Parse (m_defaultValue));
				break;
			case AnimatorControllerParameterType.Float:
				animator.SetFloat (torrigerStateID, System.Single.Parse (m_defaultValue));
				break;
			case AnimatorControllerParameterType.Int:
				animator.SetInteger (torrigerStateID, System.Int32.Parse (m_defaultValue));
				break;
			case AnimatorControllerParameterType.Trigger:
				animator.ResetTrigger (torrigerStateID);
				break;
			default:
				break;
			}
		}
	}
}
