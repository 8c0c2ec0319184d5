/*
 * Picks tips to show and hands them to a MenuParts_TipsDownload. Tips come from the TipsMasterData
 * list in ServerDataPool, filtered by display area. The three download areas pass every matching
 * tip at once; any other area gets one tip chosen at random. For those single picks, the last tip
 * id shown in each area is kept as JSON in local storage under "TIPS", so the same tip is not
 * repeated back to back when another candidate exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Scramble.Lib.Api;

public class Menu_Tips : MonoBehaviour
{
  [SerializeField] private MenuParts_TipsDownload m_downloading;
  public MenuParts_TipsDownload downloading { get { return m_downloading; } }
  public Menu_Downloading miniDownloading { get; set; }

  /// <summary>
  /// Looks up one tip by id and passes a one-element array, with no random choice and no stored
  /// history.
  /// </summary>
  public void Setup(int id)
  {
    Scramble.Game.Master.TipsMasterData[] datas = new Scramble.Game.Master.TipsMasterData[1];
    datas[0] = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TipsMasterData).Search("id", id) as Scramble.Game.Master.TipsMasterData;
    m_downloading.Setup(datas, false);
  }

  public void Setup(Scramble.Game.Master.TipsMasterData.TipsArea tipsArea, Scramble.Game.Master.TipsMasterData.TipsConditionType type, int conditionId)
  {
    // The object is activated before any check. It stays visible even when None, All or an empty
    // search makes the method return without configuring tips.
    gameObject.SetActive(true);
    if (tipsArea == Scramble.Game.Master.TipsMasterData.TipsArea.None || tipsArea == Scramble.Game.Master.TipsMasterData.TipsArea.All) {return;}
    Scramble.Game.Master.TipsMasterData[] datasAll = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.TipsMasterData).SearchAll("display_target", tipsArea) as Scramble.Game.Master.TipsMasterData[];
    if (datasAll == null || datasAll.Length == 0) {
      return;
    }
    // The download areas hand over all matching tips with the second argument true; every other
    // area goes through Load and gets a single tip.
    if (tipsArea == Scramble.Game.Master.TipsMasterData.TipsArea.FirstDownload
    || tipsArea == Scramble.Game.Master.TipsMasterData.TipsArea.UpdateDownload
    || tipsArea == Scramble.Game.Master.TipsMasterData.TipsArea.TutorialDownload) {
      m_downloading.Setup(datasAll, true);
    } else {
      Scramble.Game.Master.TipsMasterData[] datas = new Scramble.Game.Master.TipsMasterData[]{
          Load(datasAll, tipsArea, type, conditionId),
        };
      m_downloading.Setup(datas, false);
    }
  }

  public IEnumerator Deactive()
  {
    yield return m_downloading.Deactive();
    gameObject.SetActive(false);
  }

  #region strageLoad
  const string STRAGE_DATA_KEY = "TIPS";
  /// <summary>
  /// The default struct value holds a null list. Load replaces it before GetLastTipsId or
  /// SetLastTipsId use it.
  /// </summary>
  StrageSaveDataTips m_strageTipsData = new StrageSaveDataTips();

  Scramble.Game.Master.TipsMasterData Load(
      Scramble.Game.Master.TipsMasterData[] datas,
      Scramble.Game.Master.TipsMasterData.TipsArea tipsArea,
      Scramble.Game.Master.TipsMasterData.TipsConditionType conditionType,
      int conditionId
    )
  {
    string strage = Scramble.Game.LocalSetting.SettingOnStrage.instance.GetValue(STRAGE_DATA_KEY);
    if (strage == null || strage.Length == 0) {
      // With nothing stored yet, this starts an empty list whose capacity is the number of
      // TipsArea names.
      m_strageTipsData = new StrageSaveDataTips(System.Enum.GetNames(typeof(Scramble.Game.Master.TipsMasterData.TipsArea)).Length);
    } else {
      m_strageTipsData = JsonUtility.FromJson<StrageSaveDataTips>(strage);
    }

    int lastId = GetLastTipsId(tipsArea);
    Scramble.Game.Master.TipsMasterData result = GetTipsData(datas, lastId, conditionType, conditionId);
    // The chosen id is stored and saved at once, so the next Load for this area excludes it.
    SetLastTipsId(tipsArea, result.id);

    return result;
  }

  void Save()
  {
    string strage = JsonUtility.ToJson(m_strageTipsData);
    Scramble.Game.LocalSetting.SettingOnStrage.instance.SetValue(STRAGE_DATA_KEY, strage);
  }

  //引数のパラメータに適した中からランダムで取得
  Scramble.Game.Master.TipsMasterData GetTipsData(Scramble.Game.Master.TipsMasterData[] datas, int lastId, Scramble.Game.Master.TipsMasterData.TipsConditionType conditionType, int conditionId)
  {
    List<Scramble.Game.Master.TipsMasterData> dataList =
      CollectTipsDataOnCondition(datas, lastId, conditionType, conditionId, true);
    if (dataList.Count > 0) {
      // Random.Range with int arguments excludes the upper bound, so the index stays within
      // 0..Count-1.
      return dataList[UnityEngine.Random.Range(0, dataList.Count)];
    }

    // If no tip satisfies the condition, this falls back to the tips that do not. If neither pass
    // yields anything, the first tip in the array is used.
    dataList = CollectTipsDataOnCondition(datas, lastId, conditionType, conditionId, false);
    if (dataList.Count > 0) {
      return dataList[UnityEngine.Random.Range(0, dataList.Count)];
    }

    return datas[0];
  }

  //条件を満たすデータを収集
  //isPrecedenceで取得条件が異なる, isPrecedenceが「true」の時は条件に適したものを取得、「false」の時はそれ以外を取得
  List<Scramble.Game.Master.TipsMasterData> CollectTipsDataOnCondition(Scramble.Game.Master.TipsMasterData[] datasAll,int lastId, Scramble.Game.Master.TipsMasterData.TipsConditionType conditionType, int conditionId, bool isPrecedence)
  {
    List<Scramble.Game.Master.TipsMasterData> dataList = new List<Scramble.Game.Master.TipsMasterData>();
    for (int i = 0; i < datasAll.Length; i++) {
      Scramble.Game.Master.TipsMasterData data = datasAll[i];
      if (data.CheckSatisfy(conditionType, conditionId, isPrecedence)) {
        dataList.Add(data);
      }
    }

    // The last shown tip is removed only when another candidate remains. With ids {3, 5, 7} and
    // lastId 5, the pick is made from {3, 7}. A lone candidate {5} is kept and shown again.
    if (dataList.Count > 1) {
      for (int i = 0; i < dataList.Count; i++) {
        if (dataList[i].id == lastId) {
          dataList.RemoveAt(i);
          break;
        }
      }
    }

    return dataList;
  }

  int GetLastTipsId(Scramble.Game.Master.TipsMasterData.TipsArea tipsArea)
  {
    // The enum is used as an int key. An area with no stored entry returns 0, which then excludes
    // only a tip whose id is 0.
    return m_strageTipsData.GetViewTipsId((int)tipsArea);
  }

  void SetLastTipsId(Scramble.Game.Master.TipsMasterData.TipsArea tipsArea, int id)
  {
    m_strageTipsData.SetViewTipsId((int)tipsArea, id);
    Save();
  }

  [System.Serializable]
  public struct StrageSaveDataTips
  {
    /// <summary>
    /// Each ViewTipsData is a class instance, so SetViewTipsId can change tipsId through the list
    /// indexer. JsonUtility serializes this public list along with its Serializable element type.
    /// </summary>
    public List<ViewTipsData> m_viewTipsList;
    public StrageSaveDataTips(int capacity)
    {
      m_viewTipsList = new List<ViewTipsData>(capacity);
    }

    public void SetViewTipsId(int area, int id)
    {
      // Updates the first entry for the area in place, or appends a new one, so adding through
      // this method keeps at most one entry per area.
      for (int i = 0; i < m_viewTipsList.Count; i++) {
        if (m_viewTipsList[i].tipsArea == area) {
          m_viewTipsList[i].tipsId = id;
          return;
        }
      }
      m_viewTipsList.Add(new ViewTipsData(area, id));
    }

    public int GetViewTipsId(int area)
    {
      for (int i = 0; i < m_viewTipsList.Count; i++) {
        if (m_viewTipsList[i].tipsArea == area) {
          return m_viewTipsList[i].tipsId;
        }
      }
      return 0;
    }

    [System.Serializable]
    public class ViewTipsData
    {
      public int tipsArea;
      public int tipsId;

      public ViewTipsData(int area, int id)
      {
        this.tipsArea = area;
        this.tipsId = id;
      }
    }
  }
  #endregion
}
