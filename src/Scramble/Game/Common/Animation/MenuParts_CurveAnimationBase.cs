/*
 * Abstract driver that turns elapsed time into a curve value and passes it to the subclass's
 * SetValue. PlayOnce starts a coroutine that feeds accumulated deltaTime into UpdateValue each
 * frame until delay plus duration has passed, until Init is called, or until loop mode starts.
 * PlayLoop only sets a flag that Update polls; the loop time wraps modulo delay plus duration,
 * taken from this instance's own clock or, when synchronized, from a SingletonTimer shared by
 * every instance under one key. Init and ValueInit push the raw start value when isSetValueByInit
 * allows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Norberex.Util;

namespace Scramble.Game.Common.Animation
{
  /// <summary>
  /// カーブアニメーションを駆動するクラスの抽象クラス
  /// このクラスを継承してカーブアニメーションを作成します
  /// </summary>
  public abstract class MenuParts_CurveAnimationBase : MonoBehaviour
  {
    /// <summary>
    /// 同期再生用のタイマーKEY
    /// </summary>
    private const string TIMER_KEY = "CurveAnimationBase_default";

    /// <summary>
    /// 動き
    /// </summary>
    [SerializeField]
    private AnimationCurve m_curve;

    /// <summary>
    /// 再生開始遅延時間秒
    /// </summary>
    [SerializeField]
    private float m_delay;

    /// <summary>
    /// 再生時間秒
    /// </summary>
    [SerializeField]
    private float m_duration;

    /// <summary>
    /// 起動時に再生する
    /// </summary>
    [Header("起動時に再生する")]
    [SerializeField]
    private bool m_autoPlay;

    /// <summary>
    /// 逆再生する
    /// </summary>
    [Header("【AnimationCurve】を逆再生する")]
    public bool m_isReverse;

    /// <summary>
    /// ループ再生する
    /// </summary>
    [Header("ループ再生する")]
    [SerializeField]
    private bool m_loop;

    /// <summary>
    /// 同期再生するか
    /// </summary>
    [Header("同期再生する(ループ時のみ)")]
    [SerializeField]
    private bool m_synchronized;

    /// <summary>
    /// 再生中か
    /// </summary>
    private bool m_isPlaying = false;

    /// <summary>
    /// 再生時間
    /// </summary>
    private float m_nowTime = 0;

    /// <summary>
    /// Stopが呼ばれたか
    /// </summary>
    private bool m_callStop = false;

    /// <summary>
    /// ループアニメション再生中。
    /// </summary>
    private bool m_isLoopPlaying = false;

    /// <summary>
    /// When false, neither Init nor ValueInit writes a start value to the targets.
    /// </summary>
    [SerializeField]
    [Header("Initでデフォルト値を反映させる(PG用処理)")]
    private bool isSetValueByInit = true;

    /// <summary>
    /// タイマー
    /// </summary>
    private SingletonTimer m_timer;

    public bool IsPlaying
    {
      get
      {
        // Loop mode counts as playing for the whole time its flag is set, so IsFinish checks in a
        // group stay false while any member loops.
        return m_isPlaying || m_isLoopPlaying;
      }
    }

    /// <summary>
    /// 同期再生用タイマーの取得
    /// </summary>
    private SingletonTimer Timer
    {
      get
      {
        if (m_timer == null)
        {
          // The timer is fetched lazily under the fixed key and started on first access from this
          // instance, so all synchronized loops read the same clock.
          m_timer = SingletonTimer.Instance(TIMER_KEY);
          m_timer.TimerStart();
        }

        return m_timer;
      }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void Init(bool setValue = true)
    {
      m_nowTime = 0;

      if (setValue && isSetValueByInit)
      {
        // This is the raw start value passed straight to SetValue without evaluating the curve: 0,
        // or 1 when reversed.
        float value = m_isReverse ? 1 : 0;
        SetValue(value);
      }

      m_isPlaying = false;
      // Setting this ends a running PlayOnceProc at its next loop check. PlayOnceProc clears it
      // again right after its own Init call.
      m_callStop = true;
    }

    public virtual void SetTarget(List<GameObject> targetList)
    {
    }

    /// <summary>
     /// ターゲット設定
     /// </summary>
    public virtual void SetTarget(GameObject target)
    {
    }

    /// <summary>
    /// 再生
    /// LoopはTrueになっていても1回再生
    /// </summary>
    public void PlayOnce()
    {
      gameObject.SetActive(true);
      StartCoroutine(this.PlayOnceProc());
    }

    private IEnumerator PlayOnceProc()
    {
      // Init(false) resets time without touching the targets. It also sets m_callStop, which the
      // next line clears for this run.
      this.Init(false);

      m_callStop = false;
      do
      {
        this.UpdateValue(m_nowTime);

        // Time advances after the value is applied, so the first frame is evaluated at time 0.
        m_nowTime += Time.deltaTime;
        yield return null;

      }
      while (IsPlaying && !m_callStop && !m_isLoopPlaying);

      m_isPlaying = false;
    }

    /// <summary>
    /// ループ再生
    /// </summary>
    public void PlayLoop()
    {
      gameObject.SetActive(true);
      // The loop continues from the current m_nowTime unless it is synchronized, in which case the
      // shared timer sets the phase.
      m_isLoopPlaying = true;
    }


    /// <summary>
    /// アニメーションを一駒ずつ指定して進める
    /// </summary>
    public void UpdateValue(float time)
    {
      // This default is the end value (1, or 0 when reversed). It is used once time passes delay
      // plus duration, and the curve is not evaluated for it.
      float value = m_isReverse ? 0 : 1;

      float nowTime = time - m_delay;
      // This runs before the delay check, so m_isPlaying stays true during the delay. For example,
      // with delay 0.5 and duration 1: time 0.2 returns early; time 1.0 evaluates the curve at
      // 0.5; time 1.6 sets playing false and applies the end value. With duration 0, playing
      // becomes false once the delay ends.
      m_isPlaying = nowTime < m_duration;

      //アニメ再生前
      if (time < m_delay)
      {
        // During the delay the targets keep whatever value they already had.
        return;
      }

      if (m_isPlaying)
      {
        float nowValue = nowTime / m_duration;

        if (m_isReverse)
        {
          // When reversed, the curve is read from its end back to its start.
          nowValue = 1f - nowValue;
        }
        value = m_curve.Evaluate(nowValue);
      }

      SetValue(value);
    }

    /// <summary>
    /// 時間の長さを取得
    /// </summary>
    /// <returns>時間長さ</returns>
    public float GetTimeLength()
    {
      // This is the length of one one-shot play and also the loop period.
      return m_duration + m_delay;
    }

    /// <summary>
    /// 値を直接反映
    /// </summary>
    /// <param name="value">再生値</param>
    public void SetValueDirect(float value)
    {
      SetValue(value);
    }

    /// <summary>
    /// Pushes the same start value as Init, but leaves time and play state unchanged.
    /// </summary>
    public void ValueInit()
    {
      if (isSetValueByInit)
      {
        float value = m_isReverse ? 1 : 0;
        SetValue(value);
      }
    }

    private void Start()
    {
      if (m_autoPlay)
      {
        // Autoplay targets only this component's own GameObject.
        SetTarget(this.gameObject);
        this.Init(true);

        if (m_loop)
        {
          PlayLoop();
        }
        else
        {
          PlayOnce();
        }
      }
    }

    private void Update()
    {
      PlayLoopProc();
    }

    /// <summary>
    /// LoopのProc
    /// </summary>
    private void PlayLoopProc()
    {
      if (!m_isLoopPlaying)
      {
        return;
      }

      UpdateValue(this.GetTimeLoop());
    }
    
    /// <summary>
    /// 値の反映
    /// </summary>
    protected abstract void SetValue(float nowValue);

    /// <summary>
    /// In synchronized mode, delay 0.5 and duration 1 give a period of 1.5; a timer at 3.7 gives
    /// 3.7 % 1.5 = 0.7, which UpdateValue reads as 0.2 into the curve. In unsynchronized mode the
    /// local time accumulates deltaTime and wraps at the same period.
    /// </summary>
    private float GetTimeLoop()
    {
      if (m_synchronized)
      {
        float loopTime = m_delay + m_duration;

        m_nowTime = Timer.TimeValue;
        m_nowTime = m_nowTime % loopTime;
      }
      else
      {
        m_nowTime = (m_nowTime + Time.deltaTime) % (m_delay + m_duration);
      }

      return m_nowTime;
    }
  }
}
