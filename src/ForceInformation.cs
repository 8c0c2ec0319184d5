/*
 * Chooses which notice to force on screen and remembers, per notice, how often and when it was
 * shown. That history is kept as a JSON string in local settings. The constructor loads the
 * history, sorts the server's notice list by ascending priority and prunes entries for notices no
 * longer on the list. It also reads the hour at which the day rolls over. GetNextDispInformation
 * walks the sorted list and returns the first notice still due. The caller then reports the
 * showing through SetViewInformation, which updates the history and saves it at once.
 * ResetTemporaryView clears the "shown this session" marks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Game.LocalSetting;
using Scramble.Lib.Api;
using Scramble.Game.Master;

/// <summary>
/// お知らせを強制表示を制御する.
/// </summary>
public class ForceInformation
{
  #region SerializableClass

  /// <summary>
  /// ローカルストレージに保存するデータ.
  /// </summary>
  [Serializable]
  struct InformationStrageData
  {
    /// <summary>表示した情報.</summary>
    [Serializable]
    public class ViewInformationData
    {
      /// <summary>InformationGetData.bridge_id と紐づけて管理.</summary>
      public int m_id;

      /// <summary>表示した日付数.</summary>
      public int m_viewCount;

      /// <summary>今日はもう表示しない.</summary>
      public bool m_dontDispToday;

      /// <summary>表示した年.</summary>
      public int m_viewYear;

      /// <summary>表示した月.</summary>
      public int m_viewMonth;

      /// <summary>表示した日.</summary>
      public int m_viewDay;

      /// <summary>一時的に表示した.</summary>
      public bool m_viewTemp;

      /// <summary>
      /// コンストラクタ.
      /// </summary>
      /// <param name="id">Id.</param>
      /// <param name="now">現在時刻.</param>
      public ViewInformationData(int id, DateTime now)
      {
        // A new record counts its first day as day 1, so one showing already uses one of the
        // notice's display_day days.
        m_id = id;
        m_viewCount = 1;
        SetViewData(now);
      }

      /// <summary>
      /// 現在表示データ設定.
      /// </summary>
      /// <param name="now">現在時刻.</param>
      public void SetViewData(DateTime now)
      {
        m_viewYear = now.Year;
        m_viewMonth = now.Month;
        m_viewDay = now.Day;
        // Each showing sets the temporary mark; it stays set until ResetTemporaryView clears it,
        // and GetNextDispInformation uses it to skip a notice already shown today.
        m_viewTemp = true;
      }

      /// <summary>
      /// 更新.
      /// </summary>
      /// <param name="now">現在時刻.</param>
      public void UpdateViewData(DateTime now)
      {
        // The day count rises only on a new calendar day. Example: shown on day 5 (count 1), shown
        // again on day 5, count stays 1; shown on day 6, the date moves and count becomes 2.
        if (IsViewToday(now) == false)
        {
          SetViewData(now);
          m_viewCount++;
        }
        m_viewTemp = true;
      }

      /// <summary>
      /// 今日の情報か？.
      /// </summary>
      /// <param name="now">現在時刻.</param>
      /// <returns>今日ならtrue.</returns>
      public bool IsViewToday(DateTime now)
      {
        // Only year, month and day are compared. Callers pass a time already shifted back by the
        // rollover hour, so "today" starts at that hour rather than at midnight.
        return (m_viewYear == now.Year) && (m_viewMonth == now.Month) && (m_viewDay == now.Day);
      }

      /// <summary>
      /// 完全にマスタとIdが被っているか.
      /// </summary>
      /// <param name="datas">Info情報.</param>
      /// <returns>マスタと完了に被っていたらtrue.</returns>
      public bool IsExistMatchID(InformationGetData[] datas)
      {
        // A linear scan over the master notices; an entry is kept if its id matches any notice's
        // bridge_id.
        for (int i = 0; i < datas.Length; ++i)
        {
          if (m_id == datas[i].bridge_id)
          {
            return true;
          }
        }
        return false;
      }
    }

    /// <summary>見た情報のリスト.</summary>
    public List<ViewInformationData> m_viewInfos;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="capacity">内部的に一気に確保しておく数.</param>
    public InformationStrageData(int capacity)
    {
      // The capacity only pre-sizes the list; it holds no entries until SetViewInformationData
      // adds them.
      m_viewInfos = new List<ViewInformationData>(capacity);
    }

    /// <summary>
    /// リセット.
    /// </summary>
    public void ResetTemporaryView()
    {
      // A default-constructed struct has a null list, so every list-reading method returns early
      // on null instead of iterating.
      if (m_viewInfos == null)
      {
        return;
      }

      for (int i = 0; i < m_viewInfos.Count; ++i)
      {
        m_viewInfos[i].m_viewTemp = false;
      }
    }

    /// <summary>
    /// Idによる情報を取得.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <returns>情報.</returns>
    public ViewInformationData GetInformationData(int id)
    {
      if (m_viewInfos == null)
      {
        return null;
      }

      // Ids are assumed unique in the list; the first match wins.
      for (int i = 0; i < m_viewInfos.Count; ++i)
      {
        if (m_viewInfos[i].m_id == id)
        {
          return m_viewInfos[i];
        }
      }
      return null;
    }

    /// <summary>
    /// 情報を設定.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="dontDispToday">今日はもう表示しない.</param>
    /// <param name="now">現在時刻.</param>
    public void SetViewInformationData(int id, bool dontDispToday, DateTime now)
    {
      var data = GetInformationData(id);
      // An unknown id gets a new record starting at count 1; a known id goes through
      // UpdateViewData, which bumps the count only on a new day.
      if (data == null)
      {
        data = new ViewInformationData(id, now);
        if (m_viewInfos == null)
        {
          m_viewInfos = new List<ViewInformationData>();
        }

        m_viewInfos.Add(data);
      }
      else
      {
        data.UpdateViewData(now);
      }
      // The "not today" choice is overwritten on every call, so a later showing without the box
      // ticked clears an earlier opt-out.
      data.m_dontDispToday = dontDispToday;
    }

    /// <summary>
    /// マスタの情報と見た情報リストがマッチングできない情報は削除をする.
    /// </summary>
    /// <param name="datas">マスタInfo.</param>
    /// <returns>削除場所が存在したらtrue.</returns>
    public bool RemoveOldDate(InformationGetData[] datas)
    {
      if (m_viewInfos == null)
      {
        return false;
      }

      // Without a master list nothing is pruned, so history is not wiped when the list is
      // unavailable.
      if (datas == null)
      {
        return false;
      }

      bool removeOld = false;
      // The loop runs from the end so RemoveAt never shifts an entry that has not been checked
      // yet.
      for (int i = m_viewInfos.Count - 1; i >= 0; --i)
      {
        var viewInfo = m_viewInfos[i];
        if (viewInfo.IsExistMatchID(datas) == false)
        {
          m_viewInfos.RemoveAt(i);
          removeOld = true;
        }
      }
      // True means at least one entry was dropped, which tells the caller whether the history
      // needs saving.
      return removeOld;
    }
  }
  #endregion // SerializableClass

  #region Fields

  /// <summary>日付を切り替える時刻.</summary>
  private int m_changeDateHour;

  /// <summary>Info情報.</summary>
  private InformationStrageData m_infoStrageData;

  /// <summary>GamePrefsに保存.</summary>
  private readonly string StrageKey = "INFO_STRAGE_DATA";

  #endregion // Fields

  #region Methods

  /// <summary>
  /// コンストラクタ.
  /// </summary>
  public ForceInformation()
  {
    // Load must run before RemoveOldData, because pruning works on the loaded history.
    Load();

    // 優先順位でソートをする
    ServerDataPool.Instance.GetList(ServerDataPool.eDataType.InformationGetData).Sort(
      ServerDataPool.eSortType.AscendingOrder, "priority");

    // マスタ情報と比較して、古いは名前削除.
    RemoveOldData();

    // 日付を切り替える時間を取得しておく.
    m_changeDateHour = ConstantMasterData.GetInt("change_in_the_date_hour");
  }

  /// <summary>
  /// 現在時刻の取得.
  /// </summary>
  /// <returns>現在時刻.</returns>
  private DateTime GetCurrentTime()
  {
    // サーバー時刻を算出する
    var differenceSelfFromServer = DateTime.Now - DateTime.UtcNow;
    // The base is the server's UTC clock passed through the sync helper, not the device clock; the
    // device's local offset is added afterwards to get server-synced local time.
    var changedUtcTimeServerSync = ServerSyncTimeUtil.ChangeDateTime(RealTimeManager.NowServerUtcTime);

    // サーバー時刻に差分をかぶせて、ローカル時刻に変換
    var now = changedUtcTimeServerSync + differenceSelfFromServer;

    // 切り替え時刻部分を、引いて丸める.
    var changeTime = new TimeSpan(0, m_changeDateHour, 0, 0, 0);
    // Subtracting the rollover hour moves early-morning times to the previous day. Example:
    // rollover 4, local 03:30 on the 10th becomes 23:30 on the 9th, so a notice shown at 02:00 and
    // again at 03:30 both count as the 9th.
    now -= changeTime;

    return now;
  }

  /// <summary>
  /// 表示時間をリセット.
  /// </summary>
  public void ResetTemporaryView()
  {
    // This only clears the in-memory marks; nothing is saved here, so the stored marks return on
    // the next Load.
    m_infoStrageData.ResetTemporaryView();
  }

  /// <summary>
  /// マスタ情報と比較して、古いは名前削除.
  /// </summary>
  private void RemoveOldData()
  {
    var informations = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.InformationGetData)
      as InformationList;
    var datas = informations.GetDataAll<InformationGetData>();
    // Storage is written only when pruning actually removed something.
    if (m_infoStrageData.RemoveOldDate(datas))
    {
      // 保存
      Save();
    }
  }

  /// <summary>
  /// 強制矢区方知らせと、お知らせ欄に表示が存在する.
  /// </summary>
  /// <returns>強制表示一つ目がnullじゃない.</returns>
  public bool ExistDispInformation()
  {
    string unused;
    // Only positive ids count as a notice to show; -1 from an empty search, and any id of 0 or
    // below, report false.
    return GetNextDispInformation(out unused) > 0;
  }

  /// <summary>
  /// 次に表示すべきInfomation（強制）を取得.
  /// </summary>
  /// <param name="url">お知らせのURL.</param>
  /// <returns>InformationのId.存在しない場合は-1.</returns>
  public int GetNextDispInformation(out string url)
  {
    var informations = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.InformationGetData)
      as InformationList;
    var now = GetCurrentTime();

    // The url stays empty whenever -1 is returned.
    url = string.Empty;

    // この時点ですでに、priorityでソートがされているので前から順に判定していく.
    // ただ、所定日数を満たしているか判定はしないといけない.
    var datas = informations.GetDataAll<InformationGetData>();
    foreach (var data in datas)
    {
      // A display_day of 0 or less means the notice is never forced.
      if (data.display_day <= 0)
      {
        continue;
      }

      var viewInfo = m_infoStrageData.GetInformationData(data.bridge_id);
      if (viewInfo == null)
      {
        // 未表示,
        url = data.webview_url;
        // A notice with no history has never been shown, so it wins at once; lower-priority
        // notices are not checked.
        return data.bridge_id;
      }

      // 一時的に表示したものがあるか.
      if (viewInfo.m_viewTemp)
      {
        // A notice already shown today is skipped even if it still has days left. On a later day
        // the mark is cleared and the checks below run.
        if (viewInfo.IsViewToday(now))
        {
          // 一時表示は、同日であれば、もう表示しない.
          continue;
        }
        viewInfo.m_viewTemp = false;
      }

      // 今日はもう表示しないを選択していないか.
      if (viewInfo.m_dontDispToday)
      {
        // 表示しない日と同日では表示しない
        if (viewInfo.IsViewToday(now))
        {
          continue;
        }
        // else. もし表示日が更新されていたら、判定が発生しないと困る.
      }

      // With days left the notice is due. Example: display_day 3, count 2 on a new day → shown;
      // recording that showing makes the count 3.
      if (viewInfo.m_viewCount < data.display_day)
      {
        // 表示する.
        url = data.webview_url;
        return data.bridge_id;
      }

      // 設定日数で表示したが、最終表示日であるか.
      if ((viewInfo.m_viewCount == data.display_day) && viewInfo.IsViewToday(now))
      {
        // 最終表示日である
        url = data.webview_url;
        return data.bridge_id;
      }
    }

    // No notice qualified.
    return -1;
  }

  /// <summary>
  /// 表示したinformationを保存する.
  /// </summary>
  /// <param name="id">InformationのId.</param>
  /// <param name="dontDispToday">今日は表示しない.</param>
  public void SetViewInformation(int id, bool dontDispToday)
  {
    // 表示したinformationを保存する.
    m_infoStrageData.SetViewInformationData(id, dontDispToday, GetCurrentTime());

    // 保存
    Save();
  }

  /// <summary>
  /// ロード.
  /// </summary>
  private void Load()
  {
    // A missing or empty stored string starts a fresh history with room for 16 entries; otherwise
    // the whole struct is rebuilt from JSON.
    var str = SettingOnStrage.instance.GetValue(StrageKey);
    if (null == str || str.Length == 0)
    {
      m_infoStrageData = new InformationStrageData(16);
    }
    else
    {
      m_infoStrageData = JsonUtility.FromJson<InformationStrageData>(str);
    }
  }

  /// <summary>
  /// セーブ.
  /// </summary>
  private void Save()
  {
    // The whole history is serialised and written under one key each time, replacing the previous
    // value.
    string json = JsonUtility.ToJson(m_infoStrageData);
    SettingOnStrage.instance.SetValue(StrageKey, json);
  }
  #endregion // Methods
}
