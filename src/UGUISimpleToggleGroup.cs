/*
 * Makes one toggle in the group active and all the others inactive, by index. An index outside the
 * array turns every toggle off.
 */
using UnityEngine ;


public class UGUISimpleToggleGroup : MonoBehaviour
{

    [SerializeField]
    private UGUISimpleToggle[]  m_refToggles ;



    public UGUISimpleToggle GetToggle( int toggleIdx )
    {
        return m_refToggles[ toggleIdx ] ;
    }

    public UGUISimpleToggle[] GetToggleAll( ) 
    {
        return m_refToggles ;
    }


    /// <summary>
    /// トグルを切り替える
    /// </summary>
    /// <param name="toggleIdx"></param>
    public void SetToggle( int toggleIdx ) 
    {
        for( int i = 0 ; i < m_refToggles.Length ; i++) {
            m_refToggles[i].SetToggle( (i == toggleIdx) ) ;
        }
    }
}
