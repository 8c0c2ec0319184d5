/*
 * Bottom plate of the sortie-ready screen. Start wires the buttons to private handlers that call
 * the callbacks supplied through SetButtonCallBack. For coliseum battles, the sortie button is
 * hidden in favour of the coliseum plate. The handlers read the callback fields at click time, so
 * callbacks can be set before or after Start. A callback left null makes its button do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;
using System.Collections.Generic;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Sound;
using Scramble.Game.SortieReady.Under;

public class UnderPlate : MonoBehaviour
{
    /// <summary>
    /// 出撃ボタン
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Button m_SortieButton;

    /// <summary>
    /// 戻るボタン
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Button m_BackButton;

    [SerializeField]
    private UnityEngine.UI.Button m_TipsButton;

    /// <summary>
    /// コロシアムプレート
    /// </summary>
    [SerializeField]
    private ColiseumBattleSortieReadyUnder m_ColiseumPlate;

    // コールバック
    private System.Action m_SortieCallBack;
    private System.Action m_BackButtonCallBack;
    private System.Action m_TipsButtonPush;

    // コロシアム用コールバック
    private System.Action m_ColiseumStartButtonCallback;
    private System.Action m_TreasureBoxOpenButtonCallback;

    void Start()
    {
        m_SortieButton.onClick.AddListener(OnClickSortie);
        m_BackButton.onClick.AddListener(OnClickBackButton);
        m_TipsButton.onClick.AddListener(OnClickTips);
        // The coliseum start and treasure box buttons belong to the coliseum plate, which calls
        // back into these handlers.
        m_ColiseumPlate.coliseumStartButtonCB = OnClickColiseumStartButton;
        m_ColiseumPlate.treasureBoxOpenButtonCB = OnClickTreasureBoxOpenButton;
    }

    /// <summary>
    /// セットアップ
    /// </summary>
    /// <param name="sceneArg">コロシアムバトルのモードが入ってる引数</param>
    /// <param name="battleType">バトルのタイプ</param>
    public void Setup(Dictionary<string, object> sceneArg, SceneRoot_SortieReady.eBattleType battleType)
    {
        if (battleType == SceneRoot_SortieReady.eBattleType.ColiseumBattle)
        {
            SetColiseumPlate(sceneArg);
        }
    }

    /// <summary>
    /// Every call replaces all five callbacks; omitted optional ones become null, which turns those
    /// buttons into no-ops.
    /// </summary>
    public void SetButtonCallBack(System.Action sortieCB, System.Action backCB, System.Action tipsCB = null, System.Action coliseumStartCB = null, System.Action treasureBoxOpenCB = null)
    {
        m_SortieCallBack = sortieCB;
        m_BackButtonCallBack = backCB;
        m_TipsButtonPush = tipsCB;

        m_ColiseumStartButtonCallback = coliseumStartCB;
        m_TreasureBoxOpenButtonCallback = treasureBoxOpenCB;
    }

    /// <summary>
    /// 出撃ボタンを使用可能にする
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetSortieButtonEnable(bool isEnable)
    {
        // Only the grayscale look of the sortie button changes here. The coliseum plate receives
        // the same flag.
        m_SortieButton.GetComponent<ScrambleImage>().grayscaleMode = !isEnable;
        m_ColiseumPlate.SetSortieButtonEnable(isEnable);
    }

    public void SetTipsButtonActive(bool isActive) {
        m_TipsButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// コロシアムのパーツセットアップ
    /// </summary>
    /// <param name="sceneArg"></param>
    private void SetColiseumPlate(Dictionary<string, object> sceneArg)
    {
        // The "mode" argument must be present and boxed as an int. It selects both the event
        // battle data and the user's coliseum record.
        int mode = (int)sceneArg["mode"];
        EventBattleData eventBattleMaster = EventBattleData.GetWithId(mode);
        UserColiseumData userColiseumData = UserColiseumData.GetWithBattleId(mode);
        // While a trial is Challenging, the normal sortie button stays visible and the coliseum
        // plate is not set up. A missing user record still goes through coliseum setup, passing
        // null.
        if (userColiseumData != null && userColiseumData.status_enum == UserColiseumData.eStatus.Challenging)
        {
            // 試練挑戦時はコロシアム用セットアップしない
            return;
        }
        // Hidden only on the coliseum path; nothing in this class shows it again.
        m_SortieButton.gameObject.SetActive(false); // 出撃ボタンは非表示
        m_ColiseumPlate.Setup(eventBattleMaster, userColiseumData);
    }

    /// <summary>
    /// 出撃ボタンを押したとき
    /// </summary>
    private void OnClickSortie()
    {
        // Each handler calls its callback only when one is set, so null callbacks are ignored
        // silently.
        if (m_SortieCallBack != null) { m_SortieCallBack(); }
    }

    /// <summary>
    /// 戻るボタンが押された時
    /// </summary>
    private void OnClickBackButton()
    {
        if (m_BackButtonCallBack != null) { m_BackButtonCallBack(); }
    }

    /// <summary>
    /// Tipsボタンが押された時
    /// </summary>
    private void OnClickTips()
    {
        if (m_TipsButtonPush != null) { m_TipsButtonPush(); }
    }

    /// <summary>
    /// スタートボタンが押されたら
    /// </summary>
    private void OnClickColiseumStartButton()
    {
        if (m_ColiseumStartButtonCallback != null) { m_ColiseumStartButtonCallback(); }
    }

    /// <summary>
    /// 開封ボタンが押されたら
    /// </summary>
    private void OnClickTreasureBoxOpenButton()
    {
        if (m_TreasureBoxOpenButtonCallback != null) { m_TreasureBoxOpenButtonCallback(); }
    }
}
