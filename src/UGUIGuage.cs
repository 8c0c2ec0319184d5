/*
 * Moves an Image's fillAmount toward a target, either rising a little each frame or jumping
 * straight there. SetGuageValue only stores the target, Update moves the fill, and
 * ForceSetGuageValue sets both at once. The integer overloads map a value between min and max onto
 * the range 0 to 1.
 */
using UnityEngine ;
using UnityEngine.UI ;


/// <summary>
/// uGUI用ゲージ
/// </summary>
public class UGUIGuage : MonoBehaviour
{
    [SerializeField]
    private Image       m_GuageImg ;
    private float       m_TargetFill ;

    //ゲージ更新スピード
    [SerializeField]
    [Range(0.0f,3.0f)]
    private	float       m_GuageUpSpeed = 1.0f ;

    public float NowFill {
        get{
            return m_GuageImg.fillAmount ;
        }
    }

    public float NowFrontFill {
        get{
            return m_GuageImg.fillAmount ;
        }
    }

    private void Update( ) {
        // At 60 fps the fill grows by 0.01 × speed each frame, so at speed 1 an empty gauge fills
        // in about 100 frames, roughly 1.7 seconds. The fill only rises and is capped at the
        // target, so a lower target makes it drop on the next frame.
        m_GuageImg.fillAmount += 0.01f * m_GuageUpSpeed * ( 60.0f * Time.deltaTime ) ;
        if( m_GuageImg.fillAmount > m_TargetFill ) {
            m_GuageImg.fillAmount = m_TargetFill ;
        }
    }

    public void SetGuageValue( int nowValue , int minValue , int maxValue ) {
        float diff = Mathf.Abs( maxValue - minValue ) ;
        float nowDiff = Mathf.Abs( minValue - nowValue ) ;

        // Both values are distances from minValue, so 30 in the range 0 to 60 gives 0.5, and -30
        // also gives 0.5. Equal min and max give a full gauge.
        float fill = ( diff == 0 ) ? ( 1.0f ) : ( nowDiff / diff ) ;

        if( fill < 0.0f ) {
            fill = 0.0f ;
        }
        if( fill >= 1.0f ) {
            fill = 1.0f ;
        }

        SetGuageValue( fill ) ;
    }

    public void SetGuageValue( float fill ) {
        m_TargetFill = fill ;
    }


    public void ForceSetGuageValue( int nowValue , int minValue , int maxValue ) 
    {
        float diff = Mathf.Abs( maxValue - minValue ) ;
        float nowDiff = Mathf.Abs( minValue - nowValue ) ;

        float fill = ( diff == 0 ) ? ( 1.0f ) : ( nowDiff / diff ) ;

        if( fill < 0.0f ) {
            fill = 0.0f ;
        }
        if( fill >= 1.0f ) {
            fill = 1.0f ;
        }

        ForceSetGuageValue( fill ) ;
    }

    public void ForceSetGuageValue( float fill ) 
    {
        m_TargetFill = fill ;
        m_GuageImg.fillAmount = fill ;
    }


}
