using UnityEngine ;



/// <summary>
/// アクターステートマシーン
/// ステート開始時に、アニメーターのパラメータへ既定値を設定する ステートマシン
/// </summary>
public class ActorStateMachine : StateMachineBehaviour 
{
    /// <summary>
    /// 切替えるパラメータのステート名
    /// 反映させたいコンポーネントにて　ここに設定しているパラメータIDを利用する
    /// 切りかえるパラメータ：ステート名の名称
    /// </summary>
    public string                               m_torrigerStateName ;

    /// <summary>
    /// 設定したいパラメータの型
    /// </summary>
    public AnimatorControllerParameterType      m_parameterType ;

    /// <summary>
    /// ステート開始時に、切り替え先パラメータに強制的に設定させたい値
    /// </summary>
    public string                               m_defaultValue ;


    /// <summary>
    /// 切替えるパラメータのID
    /// </summary>
    private int                                 m_torrigerStateID = -1 ;

    /// <summary>
    /// 切替えるパラメータのID取得
    /// </summary>
    private int torrigerStateID
    {
        get{
            // -1 marks "not yet hashed"; a name that hashes to -1 would be hashed again on every
            // use.
            if( m_torrigerStateID == -1 ) {
                // The hash is cached once, so changing m_torrigerStateName later has no effect.
                m_torrigerStateID = Animator.StringToHash( m_torrigerStateName ) ;
            }
            return m_torrigerStateID ;
        }
    }



    /// <summary>
    /// ステートマシンに入った瞬間
    /// </summary>
    /// <param name="animator"></param>
    /// <param name="stateInfo"></param>
    /// <param name="layerIndex"></param>
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        //ステート名が入っていない場合はお帰り下さい
        if( string.IsNullOrEmpty( m_torrigerStateName ) )
        {
            return ;
        }

        //パラメータの型の指定がされていなければ処理しない
        if( m_parameterType == 0 ) {
            // Zero is not a defined parameter type, so this catches a type left unset.
            return ;
        }

        //初期値文字列が入っていなければ処理しない
        if( string.IsNullOrEmpty( m_defaultValue ) ) {
            return ;
        }

        //設定する値を決めて、更新
        SetValue( animator , stateInfo , layerIndex );
    }



    
    /// <summary>
    /// 値を設定する
    /// </summary>
    /// <param name="animator"></param>
    private void SetValue( Animator animator , AnimatorStateInfo stateInfo , int layerIndex ) 
    {
        switch( m_parameterType ) {
        case AnimatorControllerParameterType.Bool :
            // Parsing uses the current culture and throws on text that does not fit the type, such
            // as "1.5" for Int.
            animator.SetBool( torrigerStateID , bool.Parse( m_defaultValue ) ) ;
            break ;

        case AnimatorControllerParameterType.Float :
            animator.SetFloat( torrigerStateID ,float.Parse( m_defaultValue ) ) ;
            break ;

        case AnimatorControllerParameterType.Int:
            animator.SetInteger( torrigerStateID , int.Parse( m_defaultValue ) ) ;
            break ;

        case AnimatorControllerParameterType.Trigger:
            // A Trigger type only clears the trigger; m_defaultValue must still be non-empty to
            // reach this point.
            animator.ResetTrigger( torrigerStateID ) ;
            break ;
                
        default:
            break ;
        }
    }
}
