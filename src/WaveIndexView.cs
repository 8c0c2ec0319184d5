/*
 * Exposes two inspector-assigned Text labels, left and right, as read-only properties for other
 * scripts.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveIndexView : MonoBehaviour
{
    [SerializeField]
    private Text m_leftText;

    [SerializeField]
    private Text m_rightText;

    public Text leftText { get { return m_leftText; } }
    
    public Text rightText { get { return m_rightText; } }
}
