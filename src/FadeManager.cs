/*
 * Plays full-screen fades by driving a canvas-group alpha tween between 0 and 1: fade out plays it
 * forward to black and fade in plays it in reverse to transparent. Both set IsPlayingFade and may
 * store a callback, which the tween's finish event runs once and then clears. The single instance
 * is found lazily by a fixed path under the scene root and is forgotten when destroyed.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
/// フェードスクリプト
/// </summary>
public class FadeManager : MonoBehaviour
{
    /// <summary>
    /// Used whenever a caller passes a negative time, which is the parameter default.
    /// </summary>
    [SerializeField] float m_DefaultFadeTime = 0.3f;    // デフォルトのフェード時間

    YTweenCanvasGroupAlpha m_FadeTween; /// フェードtween
    static FadeManager m_inst;          /// インスタンス
    bool m_isPlayingFade;               // フェード再生中フラグ

    /// <summary>
    /// Run and cleared on the next fade end; a fade started with a null callback keeps any callback
    /// that is still pending.
    /// </summary>
    System.Action m_endFadeCB;          /// フェード終了後のCB

    /// <summary>
    /// FadeManagerのインスタンスを取得する
    /// </summary>
    public static FadeManager Instance
    {
        get
        {
            if(m_inst == null)
            {
                // Looked up only on first access or after the cached instance is destroyed; the
                // path must lead to an object holding FadeManager.
                m_inst = Main.RootTrans.Find("UIRoot/OverlayCanvas/FadeManager(Canvas)/Fade").GetComponent<FadeManager>();
            }
            return m_inst;
        }
    }

    /// <summary>
    /// フェード再生中フラグを取得する
    /// </summary>
    public bool IsPlayingFade
    {
        get
        {
            return m_isPlayingFade;
        }
    }

    /// <summary>
    /// デストロイ時の処理
    /// </summary>
    void OnDestroy()
    {
        if(m_inst == this)
            m_inst = null;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    void Awake()
    {
        m_FadeTween = GetComponent<YTweenCanvasGroupAlpha>();
        // フェード終了時のイベント
        m_FadeTween.FinishEvent.AddListener(() => {
            OnFadeEnd();
        });
    }

    /// <summary>
    /// フェードをリセットする
    /// </summary>
    /// <param name="cbEndFade"></param>
    void FadeReset(System.Action cbEndFade)
    {
        // Both directions share the 0-to-1 range, and PlayFade picks the direction.
        m_FadeTween.From = 0;
        m_FadeTween.To = 1;
        if (cbEndFade != null)
        {
            m_endFadeCB = cbEndFade;
        }
    }

    /// <summary>
    /// フェードインの処理（黒から透明になる)
    /// </summary>
    /// <param name="fadeTime"></param>
    /// <param name="cbEndFade"></param>
    public void FadeIn(float fadeTime = -1, System.Action cbEndFade = null)
    {
        if(fadeTime < 0f) { fadeTime = m_DefaultFadeTime; }

        FadeReset(cbEndFade);
        PlayFade(fadeTime, true);
    }

    /// <summary>
    /// フェードアウトの処理(透明から黒になる)
    /// </summary>
    /// <param name="fadeTime"></param>
    /// <param name="cbEndFade"></param>
    public void FadeOut(float fadeTime = -1, System.Action cbEndFade = null)
    {
        if(fadeTime < 0f) { fadeTime = m_DefaultFadeTime; }

        FadeReset(cbEndFade);
        PlayFade(fadeTime, false);
    }

    /// <summary>
    /// フェードを再生する
    /// </summary>
    /// <param name="fadeTime"></param>
    /// <param name="bFadein"></param>
    void PlayFade(float fadeTime, bool bFadein)
    {
        m_isPlayingFade = true;
        m_FadeTween.duration = fadeTime;
        if (bFadein) {
            // Reversing runs alpha from 1 to 0 (black to transparent), while ResetTween runs it
            // from 0 to 1.
            m_FadeTween.ReverseTween();
        } else {
            m_FadeTween.ResetTween();
        }
    }

    /// <summary>
    /// フェード終了時の処理
    /// </summary>
    void OnFadeEnd()
    {
        m_isPlayingFade = false;
        if (m_endFadeCB != null)
        {
            m_endFadeCB();
            m_endFadeCB = null;
        }
    }
}
