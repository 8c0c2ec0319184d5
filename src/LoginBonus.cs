/*
 * Shows a login-bonus popup that steps through every bonus record, highest Priority first. Setup
 * sorts the records, takes the first and picks the standard or limited layout. It opens the popup
 * only if that record is gained, debug-forced or in view mode; otherwise it calls the close
 * callback at once. The FSM_ methods have no callers in this class; they fill the week grid for
 * the current record, play today's get effect and advance. Close moves to the next record and
 * sends "Next" to the FSM, or hides the popup and calls the stored callback after the last record.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;
using Norberex.BaseSystem.AB;
using CommonLib.UI.UGUILibrary;


public class LoginBonus : MonoBehaviour
{
    [SerializeField]
    private PlayMakerFSM m_FSM;

    [SerializeField]
    private Image m_HeaderPhotoImage;
    [SerializeField]
    private LoginBonusIconNode[] m_DayBonusNodes;
    [SerializeField]
    private Text m_CalendarText;
    [SerializeField]
    private MenuParts_ButtonSwitch[] m_WeekButtons;
    [SerializeField]
    private GameObject m_StandardLoginBonusRoot;
    [SerializeField]
    private GameObject m_LimitedLoginBonusRoot;
    [SerializeField]
    private GameObject m_WeekButtonTab;

    // 現在選択中のログインボーナスインデックス
    private int m_LoginBonusIndex = 0;

    // 獲得中のログインボーナスデータ
    private LoginBonusData[] m_LoginBonusDatas;
    private LoginBonusData m_LoginBonusData;
    private LoginBonusMasterData m_LoginBonusMaster;
    private LoginBonusRewardTableMasterData[] m_LoginBonusTableMaster;
    /// <summary>
    /// 1-based day count of the current record, so day 1 is week 0, slot 0, and day 8 is week 1,
    /// slot 0.
    /// </summary>
    private int m_ToDayCount;
    private System.Action m_CloseCB;

    private bool m_Actioning = false;
    private bool m_isViewMode = false;

    // デバッグ用表示
    public int m_DbgCount = 1;
    public bool m_DbgLoginBonus = false;
    public bool m_DbgEventLoginBonus = false;


    public void Setup(System.Action closeCB, bool isViewMode = false)
    {
        var allBonus = LoginBonusData.GetDataAll();
        // Index 0 after this sort is the highest-priority record, and Close walks the rest in the
        // same order.
        m_LoginBonusDatas = allBonus.OrderByDescending(x => x.Priority).ToArray();

        //データが不正だったら閉じて返す
        if (m_LoginBonusDatas == null || m_LoginBonusDatas.Length <= 0)
        {
            if (closeCB != null)
            {
                closeCB();
            }
            return;
        }

        // 最初の起動時は必ずインデックスを0にする
        m_LoginBonusIndex = 0;
        m_LoginBonusData = m_LoginBonusDatas[m_LoginBonusIndex];
        //イベントと通常では出てくる場所が違う
        SwitchLoginBonusMode(m_LoginBonusData.Priority >= 100);

        // 獲得していないか デバッグでログインボーナスを取得する場合
        if (m_LoginBonusData.is_gain || m_DbgLoginBonus || isViewMode)
        {
            // m_isViewMode is only assigned in this branch, so when the popup is skipped it keeps
            // its earlier value.
            m_isViewMode = isViewMode;

            // コールバックを覚えておく
            m_CloseCB = closeCB;
            this.gameObject.SetActive(true);
        }
        else if (closeCB != null)
        {
            closeCB();
        }
    }

    public void Close()
    {
        // 閉じる時に次のログボが無いか確認
        if (m_LoginBonusDatas.Length - 1 > m_LoginBonusIndex)
        {
            m_LoginBonusIndex++;
            m_LoginBonusData = m_LoginBonusDatas[m_LoginBonusIndex];
            //イベントと通常では出てくる場所が違う
            SwitchLoginBonusMode(m_LoginBonusData.Priority >= 100);
            // The layout and m_LoginBonusData are switched before the event, so FSM_Setup reads
            // the new record.
            m_FSM.SendEvent("Next");
        }
        else
        {
            // ボーナスがなかったら閉じる
            this.gameObject.SetActive(false);

            // 閉じる時には閉じるのタイミングのコールバックを返す
            if (m_CloseCB != null)
            {
                m_CloseCB();
            }
        }
    }

    //Iconの挙動を制御するメソッド
    private void FSM_Setup()
    {
        // The count passed here becomes m_ToDayCount, which decides both the visible week and
        // which slot FSM_ActionDailyGet animates.
        int count = m_DbgLoginBonus ? m_DbgCount : m_LoginBonusData.count;
        SetLoginBonusData(m_LoginBonusData.login_bonus_id, count);
    }

    private void FSM_ActionDailyGet()
    {
        // プレビューなら先に進めない。
        // 後処理で正しくつながらないため。
        if (m_isViewMode)
        {
            return;
        }

        // 今日のmod見たインデックスのアイコンを編集する
        var dayIndex = (m_ToDayCount - 1) % 7;
        m_DayBonusNodes[dayIndex].PlayBonusGet();
        SoundSystem.instance.Play(SoundNameList.GetResource(SoundNameList.SE.LOGIN_BONUS));
    }

    private void FSM_EndLoginBonus()
    {
    }

    private void FSM_Close()
    {
        Close();
    }

    //週ボタンを押して表示する日にちを変えるメソッド
    public void OnPushWeekButton(int week)
    {
        for (int i = 0; i < m_WeekButtons.Length; ++i)
        {
            m_WeekButtons[i].SwitchButton(false);
        }
        m_WeekButtons[week].SwitchButton(true);
        SetNodeData(m_ToDayCount, week);
    }

    //ログインボーナスの各Nodeのデータ
    private void SetLoginBonusData(int login_bonus_id, int toDayCount, bool isNextLoginBonusData = false)
    {
        m_LoginBonusMaster = LoginBonusMasterData.GetWithId(login_bonus_id);
        m_LoginBonusTableMaster = LoginBonusRewardTableMasterData.GetMasterWithID(m_LoginBonusMaster.id);

        // Must be set before OnPushWeekButton, because SetNodeData and FSM_ActionDailyGet read it.
        m_ToDayCount = toDayCount;
        // Counts 1 to 7 give week 0 and counts 8 to 14 give week 1.
        var weekCount = (m_ToDayCount - 1) / 7;

        // The week tabs are shown only when the bonus lasts more than 7 days.
        SwitchWeekTabButton(m_LoginBonusMaster.max_count > 7);
        OnPushWeekButton(weekCount);

        // ヘッダー画像の更新
        var hedderImage = AssetManager.Instance.GetSingleAssetSprite(m_LoginBonusMaster.header_image_path);
        // If no sprite is returned, the previous header sprite stays.
        if (hedderImage != null)
        { m_HeaderPhotoImage.sprite = hedderImage; }

        // カレンダー欄データの更新
        var startDate = m_LoginBonusMaster.StartDate;
        var endDate = m_LoginBonusMaster.EndDate;
        // The "全N日" total is the number of reward-table rows, not the span of the two dates.
        var dyaLength = m_LoginBonusTableMaster.Length;
        SetCalendarData(startDate, endDate, dyaLength);
    }

    //Nodeの表示
    private void SetNodeData(int dayCount, int weekCount)
    {
        // First day number of the week: week 0 starts at 1, week 1 at 8.
        var weekStartDay = weekCount * 7 + 1;
        LoginBonusRewardTableMasterData[] tempData = null;
        if (m_LoginBonusMaster.is_loop)
        {
            // A looping bonus ignores weekCount and shows 7 entries starting at Length % 7,
            // wrapping around. For 10 rows, seed 3 picks rows 3 to 9; for 4 rows, seed 0 picks 0,
            // 1, 2, 3, 0, 1, 2.
            var seed = m_LoginBonusTableMaster.Length % 7;

            var sourceSize = m_LoginBonusTableMaster.Length;
            tempData = new LoginBonusRewardTableMasterData[7];
            for (int i = 0; i < 7; ++i)
            {
                tempData[i] = m_LoginBonusTableMaster[(i + seed) % sourceSize];
            }
        }
        else
        {
            // 表示する週の日付に当たるデータだけを取り出す
            tempData = m_LoginBonusTableMaster.Where((x) =>
            {
                return (weekStartDay <= x.count) && (x.count < weekStartDay + 7);
            }).ToArray();
        }

        // With no rows for this week, the nodes are left exactly as they were last drawn.
        if (tempData.Length == 0)
        {
            return;
        }

        // Nodes beyond the entries in tempData are hidden; days up to and
        // including dayCount are marked as taken.
        for (int i = 0; i < m_DayBonusNodes.Length; ++i)
        {
            bool hasData = i < tempData.Length;
            m_DayBonusNodes[i].gameObject.SetActive(hasData);
            if (!hasData)
            {
                continue;
            }
            // With dayCount 9 and weekStartDay 8, slot 1 (day 9) is marked as got and slot 2 (day
            // 10) is not.
            bool isGetDay = dayCount >= i + weekStartDay;
            m_DayBonusNodes[i].Setup(i + weekStartDay, tempData[i].reward_id1, isGetDay);
        }
    }

    //カレンダー欄を作ります
    private void SetCalendarData(DateTime startDate, DateTime endDate, int dyaLength)
    {
        // Month and day are written without zero padding, between the start and end dates with a
        // full-width tilde.
        var text = string.Format("{0}/{1}/{2}～{3}/{4}/{5}(全{6}日)",
                 startDate.Year, startDate.Month, startDate.Day,
                 endDate.Year, endDate.Month, endDate.Day,
                 dyaLength);
        m_CalendarText.text = text;
    }

    //ログインボーナス形状のswitch別処理
    private void SwitchLoginBonusMode(bool isLimited)
    {
        // 通常ログボ、限定ログボ、必要な側だけ表示
        m_StandardLoginBonusRoot.SetActive(!isLimited);
        m_LimitedLoginBonusRoot.SetActive(isLimited);
    }

    //週間表示に切り替える処理
    private void SwitchWeekTabButton(bool isActive)
    {
        m_WeekButtonTab.SetActive(isActive);
    }
}
