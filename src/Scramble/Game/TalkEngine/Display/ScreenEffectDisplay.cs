/*
 * Starts screen shake animations by turning an effect, a target and a power into an Animator
 * parameter name of the form target_effect_power. A one-shot Quake sets a trigger; QuakeLoop sets
 * a bool to true, and StopQuake sets the same bool to false. The Animator must define each name
 * that is used.
 */
using UnityEngine;

namespace Scramble.Game.TalkEngine.Display
{
    public class ScreenEffectDisplay : MonoBehaviour
    {
        public enum eEffectType
        {
            Quake = 0,

            QuakeLoop,

            StopQuake,
        }

        public enum ePowerType
        {
            Null = 0,

            Low = 1,

            Mid = 2,

            High = 3,
        }

        public enum eTargetType
        {
            All = 0,

            Bg = 1,

            Actors = 2,
        }

        [SerializeField]
        private Animator m_animator;

        private GameObject m_cachedGameObject;

        private Transform m_cachedTransform;

        /// <summary>
        /// Falls back to this.gameObject if read before Awake has run.
        /// </summary>
        public GameObject cachedGameObject
        {
            get
            {
                if (m_cachedGameObject == null)
                {
                    m_cachedGameObject = this.gameObject;
                }

                return m_cachedGameObject;
            }
        }

        public Transform cachedTransform
        {
            get
            {
                if (m_cachedTransform == null)
                {
                    m_cachedTransform = this.transform;
                }

                return m_cachedTransform;
            }
        }

        private void Awake()
        {
            m_cachedGameObject = this.gameObject;
            m_cachedTransform = this.transform;
        }

        private void Start()
        {
        }

        /// <summary>
        /// For example, Quake on Bg at High sets trigger "bg_shake_3". QuakeLoop on All at Low sets
        /// "cam_shake_loop_1" to true, and StopQuake with the same arguments clears it.
        /// </summary>
        public void ScreenEffect(eEffectType effectType, eTargetType target, ePowerType power)
        {
            switch (effectType)
            {
            case eEffectType.Quake:
                m_animator.SetTrigger(GetParameter(effectType, target, power));
                break;
            case eEffectType.QuakeLoop:
                m_animator.SetBool(GetParameter(effectType, target, power), true);
                break;
            case eEffectType.StopQuake:
                m_animator.SetBool(GetParameter(effectType, target, power), false);
                break;
            }
        }

        private string GetEffectText(eEffectType type)
        {
            switch (type)
            {
            case eEffectType.Quake:
                return "shake";
                
            case eEffectType.QuakeLoop:
            // Stopping reuses the loop's name so that it clears the same bool.
            case eEffectType.StopQuake:
                return "shake_loop";
            }

            return string.Empty;
        }

        private int GetPowerNumber(ePowerType type)
        {
            switch (type)
            {
            case ePowerType.Low:
                return 1;

            case ePowerType.Mid:
                return 2;

            case ePowerType.High:
                return 3;
            }

            // Null power gives 0, as in "cam_shake_0".
            return 0;
        }

        private string GetTargetText(eTargetType type)
        {
            switch (type)
            {
            case eTargetType.All:
                return "cam";

            case eTargetType.Bg:
                return "bg";
            }

            // Actors has no case here, so its name starts with an underscore, such as "_shake_1".
            return string.Empty;
        }

        private string GetParameter(eEffectType effect, eTargetType target, ePowerType power)
        {
            return string.Format("{0}_{1}_{2}", GetTargetText(target), GetEffectText(effect), GetPowerNumber(power));
        }
    }
}
