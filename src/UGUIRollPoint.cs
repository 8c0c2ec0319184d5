/*
 * Counts a number shown in a Text from a start value to an end value over time, after an optional
 * delay. StartRoll stores the values and starts a coroutine. The coroutine shows the start value,
 * waits m_DelayTime, then each frame lerps by elapsed time over m_RollTime, and finally shows the
 * exact end value. The integer and float versions keep separate fields but share m_LeapTimeNow as
 * the progress value. ForceSetValue stops every coroutine on this component and shows a value at
 * once.
 */
using UnityEngine ;
using UnityEngine.UI;

using System.Collections ;




/// <summary>
/// uGUIの数値スクロール処理
/// </summary>
public class UGUIRollPoint : MonoBehaviour
{
    //表示用テキスト
    [SerializeField]
    private Text     m_ValueText ;

    public Text Text
    {
        get
        {
            return m_ValueText ;
        }
    }

    //スクロール前の値
    private int      m_PrevValue ;

    //スクロール後の値
    private int      m_LastValue ;

    //float版
    private float      m_PrevValueFloat ;
    private float      m_LastValueFloat ;     

    //スクロール前の値ディレイ時間
    [SerializeField]
    private float    m_DelayTime ;

    /// <summary>
    /// 現在の補間率
    /// </summary>
    private float    m_LeapTimeNow ;

    public float LeapRate{
        get{
            return m_LeapTimeNow ;
        }
    }

    //スクロールループにかかる時間
    [SerializeField]
    private float    m_RollTime = 1.0f ;

    /// <summary>
    /// 現在のスクロール値
    /// </summary>
    public int NowValue { get; private set ; }

    /// <summary>
    /// フロートの現在のスクロール値取得
    /// </summary>
    public float NowValueFloat { get; private set ; }

    [SerializeField]
    private bool m_isInsertComma = true; // 表示用に挿入するか？


    /// <summary>
    /// スクロール開始
    /// </summary>
    /// <param name="prevValue"></param>
    /// <param name="lastValue"></param>
    public void StartRoll( int prevValue , int lastValue )
    {
        //ベースになる数値を決める
        m_PrevValue = prevValue ;
        m_LastValue = lastValue ;
        // Each call starts a new coroutine without stopping earlier ones; ForceSetValue cancels
        // any roll in progress.
        StartCoroutine( CoRollValue( prevValue , lastValue ) ) ;
    }

    /// <summary>
    /// FLoat版のスクロール開始
    /// </summary>
    /// <param name="prevValue"></param>
    /// <param name="lastValue"></param>
    public void StartRoll( float prevValue , float lastValue )
    {
        //ベースになる数値を決める
        m_PrevValueFloat = prevValue ;
        m_LastValueFloat = lastValue ;
        StartCoroutine( CoRollValueFloat( prevValue , lastValue ) ) ;
    }




    /// <summary>
    /// スクロール処理
    /// </summary>
    /// <param name="prevValue"></param>
    /// <param name="lastValue"></param>
    /// <returns></returns>
    private IEnumerator CoRollValue( int prevValue , int lastValue )
    {
        //最初の値をセット
        SetValue( prevValue ) ;

        m_LeapTimeNow = 0.0f ;

        //スタート時間
        yield return new WaitForSeconds( m_DelayTime ) ;

        //時間ベースで取得している
        float   recordTime  = 0.0f ;

        float   leapTime    = 0.0f ;

        //開始値と終了値までLerp
        while( leapTime < 1.0f ) {

            yield return null ;

            //経過時間を求める
            recordTime += Time.deltaTime ;
            leapTime = recordTime / m_RollTime ;

            //値をセット
            SetValue( (int)Mathf.Lerp( prevValue , lastValue , leapTime ) ) ;
            // With m_RollTime at 1 and 20 ms frames, leapTime steps 0.02, 0.04 and so on, and Lerp
            // clamps at 1. The int cast truncates, so halfway from 0 to 99 shows 49.
            m_LeapTimeNow = leapTime ;
        }

        //最終値をセット
        SetValue( lastValue ) ;

        // No yield separates the last loop pass from this line, so other code reading LeapRate
        // never sees a value above 1.
        m_LeapTimeNow = 1.0f ;
    }


    /// <summary>
    /// FLoat版のスクロール処理
    /// </summary>
    /// <param name="prevValue"></param>
    /// <param name="lastValue"></param>
    /// <returns></returns>
    private IEnumerator CoRollValueFloat( float prevValue , float lastValue )
    {
        //最初の値をセット
        SetValue( prevValue ) ;

        m_LeapTimeNow = 0.0f ;

        //スタート時間
        yield return new WaitForSeconds( m_DelayTime ) ;

        //時間ベースで取得している
        float   recordTime  = 0.0f ;

        float   leapTime    = 0.0f ;

        //開始値と終了値までLerp
        while( leapTime < 1.0f ) {

            yield return null ;

            //経過時間を求める
            recordTime += Time.deltaTime ;
            leapTime = recordTime / m_RollTime ;

            //値をセット
            SetValue( Mathf.Lerp( prevValue , lastValue , leapTime ) ) ;
            m_LeapTimeNow = leapTime ;
        }

        //最終値をセット
        SetValue( lastValue ) ;

        m_LeapTimeNow = 1.0f ;
    }


    /// <summary>
    /// Float用数値セット
    /// </summary>
    /// <param name="value"></param>
    private void SetValue( float value ) {
		
		NowValueFloat = value;
		
        if( m_ValueText != null ) {

            // Rounds to two decimals only for display: 3.14159 becomes 314.159, rounds to 314,
            // then shows 3.14. NowValueFloat keeps the unrounded value, because it was stored
            // first.
            value *= 100.0f;
            value =  Mathf.Round( value ) / 100.0f;
            m_ValueText.text = value.ToString( ) ;
        }
    }

    /// <summary>
    /// 数値セット
    /// </summary>
    /// <param name="value"></param>
    private void SetValue( int value ) {
		
		NowValue = value ;
		
        if( m_ValueText != null ) {
            if(m_isInsertComma) {
                // The "#,0" format inserts group separators for the current culture, for example
                // "1,234,567" where commas are used.
                m_ValueText.text = value.ToString("#,0") ;
            } else {
                m_ValueText.text = value.ToString() ;
            }
        }
    }





    /// <summary>
    /// 強制的に最後に進めた数値を設定する
    /// </summary>
    public void ForceSetLastValue( )
    {
        // Only the integer end value is used; this method never applies the end value of a float
        // roll.
        this.ForceSetValue( m_LastValue ) ;
    }



    /// <summary>
    /// 強制的に値を設定する
    /// </summary>
    /// <param name="value"></param>
    public void ForceSetValue( int value ) {
        // Stops every coroutine on this component, which cancels any integer or float roll still
        // running.
        this.StopAllCoroutines( ) ;
        SetValue( value ) ;
    }


    /// <summary>
    /// 強制的に値を設定する
    /// </summary>
    /// <param name="value"></param>
    public void ForceSetValue( float value ) {
        this.StopAllCoroutines( ) ;
        SetValue( value ) ;
    }


}
