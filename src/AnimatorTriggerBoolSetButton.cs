using Scramble;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Toggles or fires an Animator parameter on click; set isTrigger to fire a trigger, otherwise the
/// bool flips on each click.
/// </summary>
public class AnimatorTriggerBoolSetButton : MonoBehaviour
{
    [SerializeField]
    Animator m_Animator;

    [SerializeField]
    Button m_Button;

    [SerializeField]
    string m_ParameterName;

    [SerializeField]
    bool isTrigger;
    // Use this for initialization
    void Start()
    {
        // Falls back to the attached component when the field is unassigned or destroyed;
        // Unity's null check is applied here.
        if (m_Button == null) m_Button = this.GetComponent<Button>();

        m_Button.onClick.AddListener(PushButton);

        if (m_Animator == null) m_Animator = this.GetComponent<Animator>();
	}


    void PushButton()
    {
        if (isTrigger)
        {
            m_Animator.SetTrigger(m_ParameterName);
        }
        else
        {
            m_Animator.SetBool(m_ParameterName, !m_Animator.GetBool(m_ParameterName));
        }


    }

}
