/*
 * Plays a set of curve-animation groups one after another in a repeating cycle, one group per
 * target list. AddTarget instantiates a group from the prefab under this transform and gives all
 * of its members one object list. Play resets every group and sets a flag that Update acts on.
 * Without a timer key, PlayProc waits for the current group to finish and then starts the next,
 * wrapping to the first. With a timer key, PlaySynchronized reads a shared SingletonTimer, folds
 * it into the total cycle length and scrubs the groups in order, so controllers that share a key
 * stay in step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Norberex.Util;
using Scramble.Lib.Util;

namespace Scramble.Game.Common.Animation
{
  /// <summary>
  /// カーブアニメーションを入れ替えて再生するクラス
  /// </summary>
  public class SwapAnimationController : MonoBehaviour
  {
    /// <summary>
    /// アニメーションデータ
    /// </summary>
    public class AnimationData
    {
      /// <summary>
      /// アニメーション
      /// </summary>
      public MenuParts_CurveAnimations curveAnimation;

      /// <summary>
      /// オブジェクトリスト
      /// </summary>
      public List<GameObject> objList = new List<GameObject>();

      /// <summary>
      /// 設定したオブジェクト達の表示操作
      /// </summary>
      /// <param name="isActive">活性化するか.</param>
      public void SetActiveToObjectList(bool isActive)
      {
        foreach (var obj in objList)
        { 
          obj.SetActive(isActive);
        }
      }
    }

    /// <summary>
    /// 最大時間、これを超したらタイマーを初期化する
    /// </summary>
    private const float MAX_TIME = 10000f;

    /// <summary>
    /// アニメーションデータリスト
    /// </summary>
    private List<AnimationData> m_animationDataList = new List<AnimationData>();

    /// <summary>
    /// 同期再生用のタイマーキー
    /// </summary>
    private string m_timerKey = string.Empty;

    /// <summary>
    /// アニメーション用プレハブ
    /// </summary>
    [SerializeField]
    private MenuParts_CurveAnimations m_swapCurveAnimationPrefab;

    /// <summary>
    /// 再生状態
    /// </summary>
    private bool m_isPlaying;

    /// <summary>
    /// 再生アニメーションのキー(リスト番号)
    /// </summary>
    private int m_nowAnimationKey;

    /// <summary>
    /// 現在のループ回数
    /// </summary>
    private int m_currentLoopCount;

    /// <summary>
    /// 再生状態を取得
    /// </summary>
    public bool IsPlaying
    {
      get
      {
        return m_isPlaying;
      }
    }

    /// <summary>
    /// オブジェクトを追加する
    /// </summary>
    /// <param name="objList">オブジェクトリスト.</param>
    public void AddTarget(List<GameObject> objList)
    {
      var curveAniamtion = Instantiate(m_swapCurveAnimationPrefab);
      UGUIUtil.BindTransform(this.transform, curveAniamtion.transform);

      AnimationData animationData = new AnimationData();
      animationData.curveAnimation = curveAniamtion;
      // Every member of the new group animates the same object list.
      animationData.curveAnimation.SetTargetAllAnimations(objList);
      animationData.objList = objList;

      m_animationDataList.Add(animationData);
    }

    /// <summary>
    /// 発火用タイマーキーを設定
    /// </summary>
    /// <param name="timerKey">タイマーの同期待ちのキー.</param>
    public void SetTimerKey(string timerKey)
    {
      m_timerKey = timerKey;
    }

    /// <summary>
    /// オブジェクトリストをクリアする
    /// </summary>
    public void Clear()
    {
      Stop();
      // Init resets values and reactivates the target objects before the group instances are
      // destroyed. Only the instantiated groups are destroyed, not the target objects.
      Init();

      foreach (var a in m_animationDataList)
      {
        Destroy(a.curveAnimation.gameObject);
      }

      m_animationDataList.Clear();
    }

    /// <summary>
    /// 初期化する
    /// </summary>
    public void Init()
    {
      foreach (var a in m_animationDataList)
      {
        a.curveAnimation.Init();
        a.SetActiveToObjectList(true);
      }

      // -1 means no group has played yet; the first PlayProc step advances the key to 0.
      m_nowAnimationKey = -1;
      m_isPlaying = false;
    }

    /// <summary>
    /// 複数ある場合は再生し、一つも1つの場合はその場で再生します
    /// </summary>
    public void PlayOrSingleView()
    {
      // With two or more groups this plays the cycle, with exactly one it shows a static view, and
      // with none it does nothing.
      if(m_animationDataList.Count > 1)
      {
        this.Play();
      }
      else if (m_animationDataList.Count > 0)
      {
        this.SingleView();
      }
    }

    /// <summary>
    /// アニメーションの一番先頭(終了状態)を確認します
    /// </summary>
    public void SingleView()
    {
      this.Init();

      if (m_animationDataList.Count == 0)
      {
        return;
      }

      // Only the first member of the first group is set, and it is set to the value 1.
      if(m_animationDataList[0].curveAnimation.AniamtionList.Count == 0)
      {
        return;
      }
      //アニメーションの一番先頭(終了状態)を確認
      m_animationDataList[0].curveAnimation.AniamtionList[0].SetValueDirect(1);
    }

    /// <summary>
    /// 再生する
    /// </summary>
    /// <param name="targetList">ターゲットリスト群.</param>
    public void Play(List<List<GameObject>> targetList)
    {
      Clear();

      foreach (var objList in targetList)
      {
        AddTarget(objList);
      }
      Play();
    }

    /// <summary>
    /// 再生する
    /// </summary>
    public void Play()
    {
      Init();

      if (!string.IsNullOrEmpty(m_timerKey))
      {
        var timer = SingletonTimer.Instance(m_timerKey);
        // TimerStart is called on every Play, so the synchronized cycle is measured from this
        // timer.
        timer.TimerStart();
      }

      m_currentLoopCount = 0;
      m_isPlaying = true;
    }

    /// <summary>
    /// 停止する
    /// </summary>
    public void Stop()
    {
      m_isPlaying = false;
    }

    private void Update()
    {
      if (!m_isPlaying)
      {
        return;
      }

      if (m_animationDataList.Count == 0)
      {
        return;
      }

      if (string.IsNullOrEmpty(m_timerKey))
      {
        this.PlayProc();
      }
      else
      {
        //同期再生
        this.PlaySynchronized();
      }
    }

    /// <summary>
    /// 同期モードでない場合の再生処理
    /// </summary>
    private void PlayProc()
    {
      // Waits on the current group's own m_isPlaying, which PlayProc of that group clears when all
      // its members finish.
      if (m_nowAnimationKey >= 0)
      {
        //再生中は終了待ち
        if (m_animationDataList[m_nowAnimationKey].curveAnimation.m_isPlaying)
        {
          return;
        }
      }

      // With 3 groups the key goes -1, 0, 1, 2, 0, and so on.
      ++m_nowAnimationKey;

      if (m_animationDataList.Count <= m_nowAnimationKey)
      {
        m_nowAnimationKey = 0;
      }

      //再生
      m_animationDataList[m_nowAnimationKey].curveAnimation.Play();
    }

    /// <summary>
    /// 同期モードの場合の再生処理
    /// </summary>
    private void PlaySynchronized()
    {
      var timer = SingletonTimer.Instance(m_timerKey);
      float time = timer.TimeValue;

      //タイマーの値が閾値を超えたのでリセットする
      time = this.CheckMaxTime(time);

      float timeLength = GetAniamtionTimeLength();
      if (timeLength > 0)
      {
        // For example, groups with max times 2 and 3 give a cycle of 5. A timer at 12.5 gives loop
        // 2 and a time of 2.5: the first group is scrubbed at 2.5, which is past its end, and the
        // second group at 0.5, after which the time goes negative and the walk stops.
        int loopCount = (int)(time / timeLength);

        //ループが変わったタイミングで各アニメーションの値を初期化する
        if (loopCount != m_currentLoopCount)
        {
          m_currentLoopCount = loopCount;

          // At each cycle change every group goes back to its start value, so later groups do not
          // keep the previous cycle's end state.
          ValueInit();
        }

        time = time % timeLength;
      }

      // Groups after the one holding the current time are not updated this frame and keep the
      // values ValueInit gave them.
      foreach (var a in m_animationDataList)
      {
        a.curveAnimation.SetKeyFrameTime(time);
        time -= a.curveAnimation.GetMaxTime();

        if (time < 0)
        {
          break;
        }
      }
    }
    
    /// <summary>
    /// 全アニメーションのループ時間を取得
    /// </summary>
    /// <returns>時間</returns>
    private float GetAniamtionTimeLength()
    {
      // Sums the longest member time of each group, which gives the period of the whole
      // synchronized cycle.
      float loopTime = 0;
      foreach (var a in m_animationDataList)
      {
        loopTime += a.curveAnimation.GetMaxTime();
      }

      return loopTime;
    }
    /// <summary>
    /// 加算時間判定＆各アニメーション値初期化
    /// </summary>
    /// <param name="time">加算時間.</param>
    private float CheckMaxTime(float time)
    {
      // Below 10000 the time is returned unchanged. Above it, the timer is reset only once the
      // excess passes one cycle length: with a cycle of 5, a time of 10003 is kept, while 10006
      // resets the timer and rereads it.
      if (time < MAX_TIME)
      {
        return time;
      }

      float remainder = time - MAX_TIME;
      var loopTime = GetAniamtionTimeLength();

      if(remainder > loopTime)
      {
        var timer = SingletonTimer.Instance(m_timerKey);
        timer.TimerReset();

        time = timer.TimeValue;
      }

      return time;
    }

    /// <summary>
    /// 各アニメーションの値を初期化
    /// </summary>
    private void ValueInit()
    {
      foreach (var a in m_animationDataList)
      {
        a.curveAnimation.ValueInit();
      }
    }
  }
}
