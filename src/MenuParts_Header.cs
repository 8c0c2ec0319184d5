/*
 * Drives the menu header that shows the player's level, the experience still needed for the next
 * level, gold and stone counts, and a profile icon. Reload reads the current UserData and writes
 * each field directly, and it runs every time the header is enabled. The three Start*Roll methods
 * work differently: they first show a value reduced by a just-gained amount, then tween it toward
 * the current value after a 2-second delay. Each step goes through the GoldTween, StoneTween or
 * ExpTween setter, so the text and the backing field stay in step. Gold and stone tweens are kept
 * in fields so a new roll or a Reload can stop them, and the experience roll may end in a level-up
 * popup that reloads the header again.
 */
using DG.Tweening;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Common;
using Scramble.Game.Common.Performance;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     用ヘッダ表示パーツ
/// </summary>
public class MenuParts_Header : MonoBehaviour
{
    #region フィールド

    /// <summary>
    ///     プレイヤーレベル
    /// </summary>
    [SerializeField]
    private Text m_textLevel;

    /// <summary>
    ///     プレイヤー経験値
    /// </summary>
    [SerializeField]
    private Text m_textExp;

    /// <summary>
    ///     赤石
    /// </summary>
    [SerializeField]
    private Text m_stone;

    /// <summary>
    ///     ゴールド
    /// </summary>
    [SerializeField]
    private Text m_gold;

    /// <summary>
    ///     EXPゲージ
    /// </summary>
    [SerializeField]
    private Image m_exp_gauge;

    [SerializeField]
    private UserIcon m_UserIcon;

    #endregion フィールド

    //=================================================================================
    //# Variable
    //=================================================================================

    private bool m_ButtonInteract;
    /// <summary>
    /// Last value written through GoldTween; DOTween reads it as the tween's getter, so a roll
    /// continues from what is on screen.
    /// </summary>
    private int m_NowGold;
    /// <summary>
    /// Running gold roll, kept so StartGoldRoll can kill it before starting another and Reload can
    /// complete it.
    /// </summary>
    private Tweener m_GoldTw;

    private int m_NowStone;
    private Tweener m_StoneTw;

    /// <summary>
    /// Experience shown as the amount still needed for the next level, not total experience.
    /// </summary>
    private int m_NowExp;

    //=================================================================================
    //# Public functions
    //=================================================================================

    /// <summary>
    ///     指定オブジェクトの表示/非表示
    /// </summary>
    public void SetActive(bool isActive)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // skips the call on a header that has already been destroyed.
        if (this != null)
        {
            gameObject.SetActive(isActive);
        }
    }


    public int GoldTween
    {
        get { return m_NowGold; }
        set
        {
            // Format "#,0" adds group separators, e.g. 1234567 becomes "1,234,567".
            m_gold.text = value.ToString("#,0");
            m_NowGold = value;
        }
    }

    /// <summary>
    /// G値のカウンセットアップ
    /// </summary>
    public void StartGoldRoll(int plusNum)
    {
        // Example: with 1,000 gold and plusNum 200 the counter jumps to 800 and rolls up to 1,000;
        // if 1,000 were at or above gold_max, the target becomes gold_max instead.
        var userdata = UserData.GetData();
        var endGold = userdata.gold;
        var startGold = userdata.gold - plusNum;

        if (userdata.gold >= ConstantMasterData.GetInt("gold_max"))
        {
            endGold = ConstantMasterData.GetInt("gold_max");
        }

        this.GoldTween = startGold;

        // Killing the previous roll and stopping its loop sound first means a repeated call
        // restarts the count instead of leaving two tweens writing the same text.
        m_GoldTw.Kill();
        SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GET_GOLD_EFFECT_ROLLUP), true);
        // Counts for 3 seconds after a 2-second delay; the loop sound starts only once the delay
        // has ended.
        this.m_GoldTw = DOTween.To(() => GoldTween, x => GoldTween = x, endGold, 3).SetDelay(2).OnStart(() =>
        {
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_GOLD_EFFECT_ROLLUP));
        }).OnComplete(() =>
        {
            SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GET_GOLD_EFFECT_ROLLUP), true);
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_GOLD_EFFECT_ROLLUP_FINISH));

            this.GoldTween = endGold;
        });
    }

    public int StoneTween
    {
        get { return m_NowStone; }
        set
        {
            m_stone.text = value.ToString("#,0");
            m_NowStone = value;
        }
    }

    /// <summary>
    /// 赤石のカウンセットアップ
    /// </summary>
    public void StartStoneRoll(int plusNum)
    {
        var userdata = UserData.GetData();
        // Same scheme as StartGoldRoll, using the displayed stone count and the
        // vermillion_stone_max cap.
        var endStone = userdata.vermillion_stone_disp;
        var startStone = userdata.vermillion_stone_disp - plusNum;

        if (userdata.vermillion_stone_disp >= ConstantMasterData.GetInt("vermillion_stone_max"))
        {
            endStone = ConstantMasterData.GetInt("vermillion_stone_max");
        }

        this.StoneTween = startStone;

        m_StoneTw.Kill();
        SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GET_STONE_EFFECT_ROLLUP), true);

        this.m_StoneTw = DOTween.To(() => StoneTween, x => StoneTween = x, endStone, 3).SetDelay(2).OnStart(() =>
        {
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_STONE_EFFECT_ROLLUP));
        }).OnComplete(() =>
        {
            SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GET_STONE_EFFECT_ROLLUP), true);
            SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_STONE_EFFECT_ROLLUP_FINISH));

            this.StoneTween = endStone;
        });
    }

    public int ExpTween
    {
        get { return m_NowExp; }
        set
        {
            m_NowExp = value;

            m_textExp.text = m_NowExp.ToString("#,0");
        }
    }

    public void StartEXPRoll(int plusNum)
    {
        var user = UserData.GetData();
        // Rebuilds the state from before the gain: the experience and level the player had plusNum
        // points ago.
        var startExp = user.exp - plusNum;
        var startLevel = user.GetLevel(startExp);
        m_textLevel.text = startLevel.ToString();


        // Zero needed experience at the start level is treated as having no further level, so the
        // counter shows dashes and a full gauge with no animation.
        var endNextExp = user.GetNextExp(user.GetLevel(startExp), startExp);
        if (endNextExp == 0)
        {
            m_textExp.text = "---";
            m_exp_gauge.fillAmount = 1.0f;
            return;
        }

        // The counter runs down from endNextExp to startNextExp. Example: 100 needed and plusNum
        // 30 gives 100 to 70; plusNum 150 clamps to 0, which marks a level-up.
        var startNextExp = Mathf.Clamp(endNextExp - plusNum, 0, endNextExp);
        this.ExpTween = endNextExp;

        m_exp_gauge.fillAmount = user.GetNextExpPercentage(user.GetLevel(startExp), startExp);

        if (startNextExp <= 0)
        {
            // Input stays blocked during a level-up until the tween's OnComplete releases it and
            // opens the popup.
            ScreenTapBlocker.Instance.SetActive(true);
        }

        SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GET_EXP_GUAGEUP_ROLL), true);
        // Large gains play one looping roll sound for the whole tween; small ones play a one-shot
        // sound each time the counter steps down.
        bool isPlusSoundJudge = plusNum > 5 && endNextExp > 5;
        DOTween.To(() => ExpTween, x =>
        {
            var prevTween = ExpTween;
            ExpTween = x;

            if (prevTween > ExpTween && !isPlusSoundJudge)
            {
                SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_EXP_GUAGEUP_ONESHOT));
            }
        }, startNextExp, 1).SetDelay(2).OnStart(() =>
        {
            if (isPlusSoundJudge)
            {
                SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_EXP_GUAGEUP_ROLL));
            }
        }).OnComplete(() =>
        {
            if (isPlusSoundJudge)
            {
                SoundSystem.instance.Stop(SoundNameList.GetResource(SoundNameList.SE.GET_EXP_GUAGEUP_ROLL), true);
                SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.GET_EXP_GUAGEUP_FINISH));
            }

            if (startNextExp <= 0)
            {
                ScreenTapBlocker.Instance.SetActive(false);
                // Passes the current level and the level before the gain, so a gain of several
                // levels is reported in one popup.
                ShowLevelUpPopup(user.level, startLevel);
            }
        });

        float guageNowFill = m_exp_gauge.fillAmount;
        // Target fill is the percentage at the starting level for startExp plus the gain actually
        // counted, which is capped at what that level needed; the gauge tween lasts 0.9 seconds
        // and uses the same 2-second delay.
        float guageGoalFill = user.GetNextExpPercentage(user.GetLevel(startExp), startExp + (endNextExp - startNextExp));
        DOTween.To(() => guageNowFill, x => m_exp_gauge.fillAmount = x, guageGoalFill, (float) 0.9).SetDelay(2);
    }

    /// <summary>
    /// データを再取得し表示
    /// </summary>
    public void Reload(bool tweenStop = true)
    {
        var user = UserData.GetData();
        if (user == null)
        {
            return;
        }

        // ShowStatus is the icon's tap callback.
        m_UserIcon.Setup(user.icon_id, ShowStatus);

        m_textLevel.text = user.level.ToString();

        // Zero needed experience shows dashes and a full gauge, the same as in StartEXPRoll.
        var nextLevelNeedExp = user.GetNextExp(user.level, user.exp);
        if (nextLevelNeedExp == 0)
        {
            m_textExp.text = "---";
            m_exp_gauge.fillAmount = 1.0f;
        }
        else
        {
            m_textExp.text = nextLevelNeedExp.ToString("#,0");
            m_exp_gauge.fillAmount = user.GetNextExpPercentage(user.level, user.exp);
        }

        // With tweenStop false, gold and stone keep their current text and colour, so a running
        // roll is not interrupted.
        if (tweenStop)
        {
            if (m_GoldTw != null && m_GoldTw.IsPlaying())
            {
                // Completing a running roll moves it to its end before the text below is
                // overwritten with the current value.
                m_GoldTw.Complete();
            }

            m_gold.text = user.gold.ToString("#,0");
            // Yellow marks a value at or above the master cap.
            if (user.gold >= ConstantMasterData.GetInt("gold_max"))
            {
                m_gold.color = Color.yellow;
            }
            else
            {
                m_gold.color = Color.white;
            }

            if (m_StoneTw != null && m_StoneTw.IsPlaying())
            {
                m_StoneTw.Complete();
            }

            m_stone.text = user.vermillion_stone_disp.ToString("#,0");
            if (user.vermillion_stone_disp >= ConstantMasterData.GetInt("vermillion_stone_max"))
            {
                m_stone.color = Color.yellow;
            }
            else
            {
                m_stone.color = Color.white;
            }
        }
    }

    //=================================================================================
    //# Private functions
    //=================================================================================
    //# Unity functions
    #region

    /// <summary>
    ///     有効時呼び出し
    /// </summary>
    private void OnEnable()
    {
        Reload();
    }

    /// <summary>
    /// プレイヤーのレベルアップポップアップ
    /// </summary>
    private void ShowLevelUpPopup(int level, int prevLevel)
    {
        // レベルアップ 演出
        Menu_CommonPerformance.Instance.Setup_UserLevelUp(level, prevLevel, null);

        // Refreshes level, experience, gold and stone to their final values and completes any
        // running roll.
        Reload();
    }

    #endregion

    /// <summary>
    ///     自分(アイコン)の情報表示
    /// </summary>
    /// <param name="iconID">選択したアイコン番号</param>
    private void ShowStatus(int iconID)
    {
        // The tap sound plays even when interaction is disabled.
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.DECIDE));

        // m_ButtonInteract starts false, so the profile opens only after
        // SetButtonInteractable(true).
        if (!m_ButtonInteract)
        {
            return;
        }

        RootUIManager.Instance.ShowMyPlayerProfile();
    }

    public void SetButtonInteractable(bool isInteract)
    {
        m_ButtonInteract = isInteract;
    }
}
