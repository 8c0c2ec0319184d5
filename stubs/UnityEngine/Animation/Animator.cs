// Stands in for UnityEngine.Animator and its types: holds parameters and the state last played; a state's time runs with Time and speed. No controller graph runs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimationClip : Object
    {
        readonly List<AnimationCurve> m_Curves = new List<AnimationCurve>();

        // As in Unity, the clip lasts until the last key of its curves.
        public float length { get; set; }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            m_Curves.Add(curve);
            Keyframe[] keys = curve.keys;
            if (keys.Length > 0) length = Mathf.Max(length, keys[keys.Length - 1].time);
        }

        public void ClearCurves() { m_Curves.Clear(); length = 0f; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; set; }
        public float weight { get; set; }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; set; }
        public int shortNameHash { get; set; }
        public float normalizedTime { get; set; }
        public float length { get; set; }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPathHash || hash == shortNameHash;
        }
    }

    /// <summary>
    /// Nothing here calls these, whereas Unity calls them as the controller's states are entered,
    /// updated and left.
    /// </summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, Experimental.Director.AnimatorControllerPlayable controller) { }
    }

    public class Animator : Behaviour
    {
        const float DefaultStateLength = 1f;

        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        string m_State;
        float m_StateTime;      // state time reached at m_StateClock
        float m_StateClock;
        float m_Speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed
        {
            get { return m_Speed; }
            set { m_StateTime = StateTime(); m_StateClock = Time.time; m_Speed = value; }
        }

        // CRC-32 of the name's UTF-8 bytes, as Unity hashes it (UnitView keeps such hashes as constants).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte ch in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= ch;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return unchecked((int)~crc);
        }

        T Get<T>(int id) { object v; return m_Params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

        /// <summary>
        /// Any parameter name is stored here, whereas Unity warns when the controller has no
        /// parameter of that name and type.
        /// </summary>
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Params[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Params[id] = value; }
        public void SetFloat(int id, float value) { m_Params[id] = value; }
        /// <summary>
        /// A trigger stays set here until ResetTrigger, whereas in Unity a transition that uses it
        /// also resets it.
        /// </summary>
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { m_Params[id] = true; }
        public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Params.Remove(id); }

        float StateTime() { return m_StateTime + (Time.time - m_StateClock) * m_Speed; }

        AnimationClip StateClip()
        {
            if (m_State == null || runtimeAnimatorController == null) return null;
            return runtimeAnimatorController.animationClips.FirstOrDefault(c => c != null && c.name == m_State);
        }

        /// <summary>
        /// Any name becomes the current state here and layer is ignored, whereas Unity warns and
        /// keeps its state when the controller has no such state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName;
            AnimationClip clip = StateClip();
            m_StateTime = normalizedTime * (clip != null ? clip.length : DefaultStateLength);
            m_StateClock = Time.time;
        }

        public void StopPlayback() { }

        /// <summary>
        /// layerIndex is ignored here: every layer reports the one state, under the base layer's
        /// path.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_State == null) return new AnimatorStateInfo();
            AnimationClip clip = StateClip();
            float length = clip != null ? clip.length : DefaultStateLength;
            return new AnimatorStateInfo
            {
                shortNameHash = StringToHash(m_State),
                fullPathHash = StringToHash("Base Layer." + m_State),
                length = length,
                normalizedTime = length > 0f ? StateTime() / length : 1f,
            };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = StateClip();
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip, weight = 1f } };
        }
    }
}

namespace UnityEngine.Experimental.Director
{
    public struct AnimatorControllerPlayable { }
}
