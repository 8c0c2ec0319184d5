/*
 * Groups several curve animations and runs them as one. Play starts each member's one-shot
 * coroutine, and PlayProc waits until no member reports IsPlaying. PlayLoop repeats that cycle
 * while m_isLoop stays set; on an inactive object it only records the request, and OnEnable starts
 * the loop later. SetKeyFrameTime lets an outside clock scrub every member to one time, and
 * GetMaxTime gives the longest member length. Targets can be given per member by index or shared
 * by all members.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Norberex.Util;

namespace Scramble.Game.Common.Animation
{
  /// <summary>
  /// カーブアニメーションを複数制御するクラス
  /// </summary>
  public class MenuParts_CurveAnimations : MonoBehaviour
  {
    /// <summary>
    /// カーブアニメーションリスト.
    /// </summary>
    [SerializeField]
    private List<MenuParts_CurveAnimationBase> m_animationList = new List<MenuParts_CurveAnimationBase>();

    /// <summary>
    /// プロパティ:Animation管理リスト.
    /// </summary>   
    public List<MenuParts_CurveAnimationBase> AniamtionList
    {
      get { return m_animationList; }
    }

    /// <summary>
    /// プロパティ:再生状態を保すフラグ.
    /// </summary>   
    public bool m_isPlaying { get; private set; }

    public bool m_isLoop { get; private set; }

    private void OnEnable()
    {
      // The flag is cleared before PlayLoop because PlayLoopProc exits at once when m_isLoop is
      // already set.
      if (m_isLoop)
      {
        m_isLoop = false;
        this.PlayLoop();
      }
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void Play()
    {
      gameObject.SetActive(true);
      // The object is activated first because a coroutine cannot start on an inactive GameObject.
      StartCoroutine(this.PlayProc());
    }

    /// <summary>
    /// 再生
    /// </summary>
    public IEnumerator PlayProc()
    {
      m_isPlaying = true;

      foreach (var a in m_animationList)
      {
        a.PlayOnce();
      }

      // With an empty list IsFinish is true at once, so m_isPlaying drops on the next frame.
      yield return new WaitUntil(() => { return IsFinish(); });

      m_isPlaying = false;
    }

    /// <summary>
    /// 現在のタイマーからアニメーションフレーム値をセット
    /// </summary>
    public void SetKeyFrameTime(float time)
    {
      foreach (var a in m_animationList)
      {
        a.UpdateValue(time);
      }
    }

    /// <summary>
    /// 終了しているか
    /// </summary>
    public bool IsFinish()
    {
      // Returns false as soon as any member is playing. A member in loop mode keeps this false.
      foreach (var a in m_animationList)
      {
        if (a.IsPlaying)
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(bool isSetValue = true)
    {
      foreach (var a in m_animationList)
      {
        a.Init(isSetValue);
      }
    }

    /// <summary>
    /// ループ再生
    /// </summary>
    public void PlayLoop()
    {
      if (!gameObject.GetActive())
      {
        // A loop requested while the object is inactive is deferred to OnEnable.
        m_isLoop = true;
        return;
      }
      StartCoroutine(this.PlayLoopProc());
    }

    /// <summary>
    /// ループ再生
    /// </summary>
    public IEnumerator PlayLoopProc()
    {
      if (m_isLoop)
      {
        // This guard keeps a second loop coroutine from running alongside one already running.
        yield break;
      }
      m_isLoop = true;
      this.Init(true);

      yield return null;

      do
      {
        yield return PlayProc();
        // Waits on the same condition that PlayProc already awaited.
        yield return new WaitUntil(() => { return IsFinish(); });
      }
      while (m_isLoop);

      // After StopLoop the current cycle finishes, and then every member is reset to its start
      // value.
      this.Init(true);
    }

    /// <summary>
    /// ループ停止
    /// </summary>
    public void StopLoop()
    {
      m_isLoop = false;
    }

    /// <summary>
    /// 最大時間を取得
    /// </summary>
    public float GetMaxTime()
    {
      float maxTime = 0;

      foreach (var a in m_animationList)
      {
        var nowTime = a.GetTimeLength();

        if (maxTime < nowTime)
        {
          maxTime = nowTime;
        }
      }

      return maxTime;
    }
    
    /// <summary>
    /// 初期値に戻す
    /// </summary>
    public void ValueInit()
    {
      foreach (var a in m_animationList)
      {
        a.ValueInit();
      }
    }

    /// <summary>
    /// ターゲットリスト設定
    /// </summary>
    public void SetTargets(List<List<GameObject>> targetObjectList)
    {
      // Members and lists are paired by index, and pairing stops at the shorter of the two. For
      // example, 3 animations and 2 lists set only the first two members.
      for (int i = m_animationList.Count, j = 0; j < i; j++)
      {
        if (targetObjectList.Count <= j)
        {
          return;
        }

        m_animationList[j].SetTarget(targetObjectList[j]);
      }
    }

    /// <summary>
    /// ターゲットリスト設定
    /// </summary>
    public void SetTargets(List<GameObject> targetObjectList)
    {
      for (int i = m_animationList.Count, j = 0; j < i; j++)
      {
        if (targetObjectList.Count <= j)
        {
          return;
        }

        m_animationList[j].SetTarget(targetObjectList[j]);
      }
    }

    /// <summary>
    /// 全アニメーションへの同一ターゲットリスト設定
    /// </summary>
    public void SetTargetAllAnimations(List<GameObject> targetObjectList)
    {
      foreach (var a in m_animationList)
      {
        a.SetTarget(targetObjectList);
      }
    }

    /// <summary>
    /// アニメーションデータ追加
    /// </summary>
    public void AddAniamtion(MenuParts_CurveAnimationBase target)
    {
      m_animationList.Add(target);
    }

    /// <summary>
    /// 登録アニメーションを削除する
    /// </summary>
    /// <param name="removeCount">削除回数.</param>
    public void RemoveLastAnimation(int removeCount)
    {
      // The start index is clamped at 0, so with 3 entries and a removeCount of 5 the start
      // becomes 0 and the whole list is removed.
      var end = m_animationList.Count - removeCount;
      if(end < 0)
      {
        end = 0;
      }
      m_animationList.RemoveRange(end, m_animationList.Count - end);
    }
  }
}
