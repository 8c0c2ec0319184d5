/*
 * Popup listing received treasure boxes. Setup_OneAfter and Setup_AllAfter destroy earlier rows,
 * then add a title row and an icon row per box to the scroll list. They start the popup animation
 * and a coroutine. isOpening stays true until the animation's open callback fires; meanwhile
 * Update keeps the scroll at the top. The coroutine forces a layout refresh, waits for the
 * animation, then plays a sound. Close destroys the rows and closes the popup, passing the
 * callback from the latest setup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.UGUI;
using Scramble.Lib.Util;

namespace Scramble.Game.Home.Gift
{
  /// <summary>MenuParts_GiftTreasureInfo.</summary>
  public class MenuParts_GiftTreasureInfo : MonoBehaviour
  {
    #region Serialize

    /// <summary>ポップアニメーション.</summary>
    [SerializeField]
    private PopupAnim m_popupAnim = null;

    /// <summary>アンカー.</summary>
    [SerializeField]
    private Transform m_anchor = null;

    /// <summary>スクロール.</summary>
    [SerializeField]
    private UGUIScrollRect m_scroll = null;

    /// <summary>タイトル.</summary>
    [SerializeField]
    private MenuParts_GiftTreasureTitle m_title = null;

    /// <summary>アイコン.</summary>
    [SerializeField]
    private MenuParts_GiftTreasureIcon m_icon = null;

    /// <summary>閉じるボタン.</summary>
    [SerializeField]
    private Button m_closeBtn = null;

    #endregion  // Serialize

    #region Fields

    /// <summary>生成したインスタンス.</summary>
    private List<GameObject> m_objs;

    /// <summary>Close時のコールバック.</summary>
    private System.Action m_callback;

    #endregion  // Fields

    #region Properties

    /// <summary>開いている最中?.</summary>
    public bool isOpening { get; private set; }

    #endregion

    #region Public Method

    /// <summary>Close処理.</summary>
    public void Close()
    {
      // Rows are destroyed before the close animation starts, so the popup closes empty.
      RemoveObjs();
      m_popupAnim.Close(m_callback);
    }

    /// <summary>Openのコルーチン.</summary>
    /// <returns>次のフレームで戻す.</returns>
    private IEnumerator Open()
    {
      // The first wait lets the newly created rows exist for one frame before the layout refresh.
      yield return null;

      // 強制リフレッシュ.
      m_anchor.gameObject.SetActive(false);
      // Switching the anchor off and on forces its layout to be rebuilt around the new rows.
      m_anchor.gameObject.SetActive(true);

      // 1フレーム待つ.
      yield return null;

      // Waits until the open animation's callback clears isOpening, so the sound plays only after
      // the popup is fully open.
      while (isOpening)
      {
        yield return null;
      }

      // SE再生
      var res = SoundNameList.GetResource(SoundNameList.SE.GIFT_MISSION_RECEIVE);
      SoundSystem.instance.Play(res, null);
    }

    /// <summary>ポップアップ表示一個.</summary>
    /// <param name="data">受け取っていない宝箱獲得履歴.</param>
    /// <param name="callback">Close時のコールバック.</param>
    public void Setup_OneAfter(TreasureBoxData data, System.Action callback)
    {
      m_callback = callback;

      // Rows from any earlier setup are removed first; this also creates the list SetTitle and
      // SetIcon append to, so it must run before them.
      RemoveObjs();

      SetTitle(data);
      SetIcon(data);

      isOpening = true;
      // The flag is set before the animation starts, so Update already pins the scroll during the
      // first frames.
      m_popupAnim.Open(() => { isOpening = false; });

      // Openの実行
      StartCoroutine(Open());
    }

    /// <summary>ポップアップ表示複数.</summary>
    /// <param name="datas">受け取っていない宝箱獲得履歴配列.</param>
    /// <param name="callback">Close時のコールバック.</param>
    public void Setup_AllAfter(TreasureBoxData[] datas, System.Action callback)
    {
      m_callback = callback;

      RemoveObjs();

      // Rows alternate title then icon for each box, in array order. Example: boxes A, B → A
      // title, A icons, B title, B icons.
      foreach (var data in datas)
      {
        SetTitle(data);
        SetIcon(data);
      }

      isOpening = true;
      m_popupAnim.Open(() => { isOpening = false; });

      // Openの実行
      StartCoroutine(Open());
    }
    #endregion  // Public Method

    #region Private Method

    /// <summary>タイトル設定.</summary>
    /// <param name="data">受け取っていない宝箱獲得履歴.</param>
    private void SetTitle(TreasureBoxData data)
    {
      var obj = Instantiate(m_title.gameObject) as GameObject;
      var item = obj.GetComponent<MenuParts_GiftTreasureTitle>();

      item.Setup(data);
      // Tracked in the row list so RemoveObjs can destroy it later.
      m_objs.Add(obj);
      m_scroll.Add(obj);
    }

    /// <summary>アイコン設定.</summary>
    /// <param name="data">受け取っていない宝箱獲得履歴.</param>
    private void SetIcon(TreasureBoxData data)
    {
      var obj = Instantiate(m_icon.gameObject) as GameObject;
      var item = obj.GetComponent<MenuParts_GiftTreasureIcon>();

      item.Setup(data);
      m_objs.Add(obj);
      m_scroll.Add(obj);
    }

    /// <summary>インスタンスを消す.</summary>
    private void RemoveObjs()
    {
      // インスタンスを消す
      if (m_objs != null)
      {
        foreach (var obj in m_objs)
        {
          // DestroyImmediate removes old rows at once, so they never share a frame with the rows
          // created right after.
          DestroyImmediate(obj);
        }
      }

      // The list is always replaced, so after any setup or close it is empty and non-null.
      m_objs = new List<GameObject>();
    }
    #endregion  // Private Method

    #region MonobehaviorMethod

    /// <summary>Awake.</summary>
    private void Awake()
    {
      // The scroll starts at position 0.
      m_scroll.SetPosition(0.0f);
      // The close button calls Close, which uses the callback stored by the latest setup.
      m_closeBtn.onClick.AddListener(Close);
    }

    /// <summary>Update.</summary>
    private void Update()
    {
      // Outside the opening phase the scroll is left to the user.
      if (!isOpening)
      {
        return;
      }

      // スクロールを最上部まで持って行く
      m_scroll.ResetPosition();
    }
    #endregion  // MonobehaviorMethod
  }
}
