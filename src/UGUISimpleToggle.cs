/*
 * Switches a set of GameObjects on or off and enables or disables a set of components, all to the
 * same state.
 */
using UnityEngine ;


public class UGUISimpleToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject[]    m_refToggleObjs ;


    [SerializeField]
    private MonoBehaviour[] m_refToggleComponents ;



    public void SetToggle( bool isActive )
    {
        foreach(var g in m_refToggleObjs) {
            g.SetActive( isActive ) ;
        }

        foreach( var g in m_refToggleComponents ) {
            g.enabled = isActive ;
        }
    }
}
