/*
 * Plays a press animation and a release animation on an Animator when the pointer goes down or up
 * on this UI object, and returns to the idle state when each clip ends. Each pointer event stops
 * the other coroutine by name and starts its own, so the latest event wins. Both coroutines
 * restart the Animator, play their state, wait while IsPlaying reports progress, then play Idle.
 */
using UnityEngine ;
using UnityEngine.EventSystems ;
using System.Collections ;



/// <summary>
/// uGUI用ボタンアニメーション
/// </summary>
public class UGUIButtonAnimation : MonoBehaviour ,
    IPointerDownHandler , //ボタン押下
    IPointerUpHandler 	  //ボタンリリース
{

    //======================================================================
    //  animation名
    //======================================================================
    private const string ANIM_IDLE		= "Idle" ;						//アイドル
    /// <summary>
    /// These state names are passed to Animator.Play on layer 0, so the controller needs states
    /// with exactly these names.
    /// </summary>
    private const string ANIM_PUSH		= "Push" ;						//プッシュ
    private const string ANIM_REREASE	= "Release" ;					//リリース




    //======================================================================
    //  member
    //======================================================================
    [SerializeField]
    private Animator    m_anim;         //アニメーター




    /// <summary>
    /// 起動処理
    /// </summary>
    private void Awake( )
    {
        // Falls back to an Animator on the same GameObject when none is assigned in the inspector.
        if( m_anim == null ) {
            m_anim = GetComponent<Animator>( ) ;
        }
    }



    /// <summary>
    /// ボタン押下イベント
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown( PointerEventData eventData )
    {
        // StopCoroutine with a string only stops coroutines that were started with a string, which
        // is why StartCoroutine here also uses the method name.
        StopCoroutine( "PlayReleaseAnim" ) ;
        StartCoroutine( "PlayPushAnim" ) ;
    }



    /// <summary>
    /// ボタンリリースイベント
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp( PointerEventData eventData )
    {
        StopCoroutine( "PlayPushAnim" ) ;
        StartCoroutine( "PlayReleaseAnim" ) ;
    }




    /// <summary>
    /// 現在再生中か？
    /// </summary>
    /// <returns></returns>
    public bool IsPlaying( )
    {
        //現在のアニメーション取得
        AnimatorStateInfo nowAnimInfo = m_anim.GetCurrentAnimatorStateInfo( 0 ) ;

        //アイドル中なら再生していない
        if( nowAnimInfo.IsName( ANIM_IDLE ) ) {
            // Only layer 0 is read. Outside Idle, the result is true only while the GameObject is
            // active and normalizedTime is below 1.
            return false ;
        }

        //現在アクティブで、再生途中ならok
        return this.gameObject.GetActive( ) && nowAnimInfo.normalizedTime < 1.0f ;
    }






    /// <summary>
    /// プッシュアニメ再生
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayPushAnim( )
    {
        //停止してから
        m_anim.StopPlayback( ) ;

        yield return null ;

        //確実に初期姿勢にしたいので、コンポーネントを切替えてから
        m_anim.enabled = false ;
        m_anim.enabled = true ;

        //再生
        m_anim.Play( ANIM_PUSH ) ;
        // Animator.Play takes effect on the Animator's next update, so waiting one frame keeps
        // IsPlaying from reading the previous state's info.
        yield return null ;


        //再生終了を待機
        while( IsPlaying( ) ) {
            yield return null ;
        }

        //アイドルに戻す
        m_anim.Play( ANIM_IDLE ) ;

    }



    /// <summary>
    /// リリースアニメ再生
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayReleaseAnim( )
    {
        //停止してから
        m_anim.StopPlayback( ) ;

        yield return null ;

        //確実に初期姿勢にしたいので、コンポーネントを切替えてから
        m_anim.enabled = false ;
        m_anim.enabled = true ;

        //再生
        m_anim.Play( ANIM_REREASE ) ;
        yield return null ;


        //再生終了を待機
        while( IsPlaying( ) ) {
            yield return null ;
        }

        //アイドルに戻す
        m_anim.Play( ANIM_IDLE ) ;

    }




}
