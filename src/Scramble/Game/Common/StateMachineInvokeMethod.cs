/*
 * Animator state behaviour that acts at the chosen point of a state's life: entry, exit or each
 * update frame. At that point it finds a component on the animator's GameObject by type name and
 * calls a method on it by name through MonoBehaviour.Invoke with zero delay.
 */
namespace Scramble.Game.Common
{
    using UnityEngine;
    using UnityEngine.Serialization;
    using UnityEngine.Experimental.Director;

    public class StateMachineInvokeMethod : StateMachineBehaviour
    {
        public enum eState
        {
            Enter,

            Exit,

            Update,
        }

        /// <summary>
        /// FormerlySerializedAs lets data saved under the names state, typeName and methodName
        /// still load into these fields.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("state")]
        private eState m_state;

        [SerializeField]
        [FormerlySerializedAs("typeName")]
        private string m_typeName;

        [SerializeField]
        [FormerlySerializedAs("methodName")]
        private string m_methodName;

        private MonoBehaviour m_cachedMonobehaviour;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            base.OnStateEnter(animator, stateInfo, layerIndex, controller);

            if (this.m_state != eState.Enter)
                return;

            InvokeMethod(animator);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            base.OnStateExit(animator, stateInfo, layerIndex, controller);

            if (this.m_state != eState.Exit)
                return;

            InvokeMethod(animator);
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
            base.OnStateUpdate(animator, stateInfo, layerIndex, controller);

            // With Update selected, the method is invoked on every frame the state is active, not
            // once.
            if (this.m_state != eState.Update)
                return;

            InvokeMethod(animator);
        }

        private void InvokeMethod(Animator animator)
        {
            // The lookup runs only while the cache is empty or the cached component has been
            // destroyed, because Unity's boolean check treats a destroyed object as false.
            if (!this.m_cachedMonobehaviour)
            {
                this.m_cachedMonobehaviour = animator.GetComponent(this.m_typeName) as MonoBehaviour;
            }

            this.m_cachedMonobehaviour.Invoke(this.m_methodName, 0f);
        }
    }
}
