/*
 * Forwards animator triggers named by one string of the form "index/triggerName" to one of several
 * serialized Animators, and lets other code replace entries in that array by index.
 * DispatchTrigger splits the string at the first slash and parses the prefix as an array index. It
 * ignores strings with no slash, indices past the end of the array and empty slots.
 */
using UnityEngine ;
using System.Collections ;


/// <summary>
/// 複輩アニメーターへトリガーを転送するシュステム
/// </summary>
public class MecanimTriggerDispatcher : MonoBehaviour 
{

    [SerializeField]
    private Animator[] m_targetAnimators ;

    public Animator[ ] targetAnimators {
        get{
            return m_targetAnimators ;
        }
    }


    private bool m_isInitialized = false ;



    /// <summary>
    /// 起動処理
    /// </summary>
    /// <returns></returns>
    private IEnumerator Start( )
    {
        m_isInitialized = false ;

        m_isInitialized = true ;
        
        yield break ;
    }



    /// <summary>
    /// フレーム処理
    /// </summary>
    private void Update( )
    {
        //初期化が終わってなかったらお帰るんだよ
        if( !m_isInitialized ) {
            return ;
        }


    }

    /// <summary>
    /// トリガー名から
    /// </summary>
    /// <param name="TriggerIDName"></param>
    public void DispatchTrigger( string TriggerIDName ) {

        //ID と TriggerName に分ける
        int idx = TriggerIDName.IndexOf( '/' ) ;
        if( idx == -1 ) {
            //不正データなのでお帰りくだされ
            return ;
        }

        string TargetIDStr = TriggerIDName.Substring( 0 , idx ) ;
        // Everything after the first slash is kept, so "2/Jump/A" targets index 2 with the trigger
        // "Jump/A".
        string targetTriggerName = TriggerIDName.Substring( idx + 1);

        // A prefix that is not a number makes int.Parse throw instead of returning early.
        int targetID = int.Parse( TargetIDStr ) ;
        if( targetID >= targetAnimators.Length ) {
            //配列外なのでお帰りくだされ
            return ;
        }

        if( targetAnimators[ targetID ] == null ) {
            //ターゲットが居ない場合はお帰りくだされ
            return ;
        }

        targetAnimators[targetID].SetTrigger( targetTriggerName );
    }

    public void SetTargetAnimator ( int index, Animator anim)
    {
        // Indices at or past the array length are ignored, and the array never grows.
        if(index < targetAnimators.Length)
        {
            targetAnimators[index] = anim ;
        }
    }
}
