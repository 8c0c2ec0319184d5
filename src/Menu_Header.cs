/*
 * Keeps one menu header that shows the top bar (and optionally the plus bar) and animates resource
 * pickups flying into it. A pickup call brings the header in if it is hidden or already absorbing,
 * then plays the absorption effect. It refreshes the displayed values and starts a count-up roll
 * for the matching resource. Update counts down a hide timer and slides the header back out once
 * it runs out. SetActive resets all absorption state, and the stone and gold shop openers do
 * nothing while that state is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scramble.Game.Master;

public class Menu_Header : MonoBehaviour
{
    /// <summary>
    /// PlayGetPointEffect casts these values straight to AdsorptionEffectManager.EffectType, so
    /// their order must match that enum.
    /// </summary>
    public enum AbsorptionEffType
    {
        EXP = 0,
        STONE,    // ストーン
        GOLD,    // ゴールド
    }

    /// <summary>
    /// Seconds the header stays in after the latest pickup before it slides out; every pickup that
    /// brings the header in restarts this countdown.
    /// </summary>
    [SerializeField] float m_HeaderOutTime = 7f;
    [SerializeField] MenuParts_Header m_Header;                 // ヘッダ
    [SerializeField] MenuParts_PlusHeader m_PlusHeader;         // プラスのヘッダ
    [SerializeField] AdsorptionEffectManager m_AbsorptionEffMan;    //吸収エフェクトマネージャー
    // シングルトンクラス
    [SerializeField]
    private static Menu_Header m_instance;
    // 有効かどうか
    public bool IsHeaderActive { get { return m_Header.gameObject.activeInHierarchy; } }
    public bool PlusHeaderMode { get { return m_PlusHeaderMode; } }
    private bool m_PlusHeaderMode;
    /// <summary>
    /// Set when the in animation starts and cleared only by SetActive; the out animation leaves it
    /// set.
    /// </summary>
    private bool m_isAbsorption;
    /// <summary>
    /// Remaining seconds before the out animation; Update only counts it down while m_isAbsorption
    /// is set.
    /// </summary>
    private float m_HideTime = 0f;

    // シングルトン
    public static Menu_Header Instance
    {
        get { return m_instance; }
    }

    // 初期化処理
    void Awake()
    {
        // シングルトン設定
        if (m_instance != null)
        {
            SingletonError.MultipleError(this, true);
            return;
        }
        m_instance = this;

        // Starts hidden; SetActive also clears absorption state and any leftover effects.
        SetActive(false);
    }

    // 最後の処理.
    void OnDestroy()
    {
        // シングルトン開放
        if (m_instance == this)
            m_instance = null;
    }

    void OnEnable()
    {
        Reload( true );
    }

	void Update()
	{
		if ( m_isAbsorption && m_HideTime > 0f ) {
			m_HideTime -= Time.deltaTime;
			// The outer check needs a positive timer, so crossing zero triggers the out animation
			// once per countdown.
			if ( m_HideTime <= 0f ) {
                PlayOutAnimation();
			}
		}
	}

    // ヘッダ表示切替
    public void SetActive( bool isActive, bool isPlusHeader = false )
    {
        // Unity's overloaded equality makes this false for a destroyed component, so a late call
        // does nothing.
        if ( this != null ) {
            m_Header.SetActive( isActive );
            m_PlusHeader.SetActive( isActive && isPlusHeader );
            m_PlusHeaderMode = isPlusHeader;
            m_isAbsorption = false;
            m_Header.SetButtonInteractable( true );
            m_Header.GetComponent<YTweenPosition>().StopTween(); // これ毎回やらないとアニメーションがちらつく 2015/07/18
			// Together with stopping the tween, this puts the header back at its resting spot if
			// it was left mid-slide.
			m_Header.transform.localPosition = Vector3.zero;
            m_AbsorptionEffMan.DeleteEffects();
        }
    }

    /// <summary>
    /// These inspector fields are only used by the Test context-menu entry below.
    /// </summary>
    public AbsorptionEffType m_type;
    public Vector3 m_pos;
    public int m_num;
    [ContextMenu("Test")]
    public void PlayGetPointEffectTest() {
        PlayGetPointEffect(m_type, m_pos, m_num);
    }

    /// <summary>
    /// Maps a start icon from a scene camera into a position relative to this header, in units of
    /// the dialog canvas reference resolution, then plays the pickup through the Vector3 overload.
    /// </summary>
    public void PlayGetPointEffect( AbsorptionEffType type, RectTransform startTransform, UnityEngine.Camera sceneCamera, int num, bool useYOffsetAdjust = false ) {

        // シーンのカメラ上の、吸引が発生するアイコンの位置
        var iconViewPos = sceneCamera.WorldToViewportPoint( startTransform.transform.position );
        
        // UIカメラ上の、吸引先のアイコンの位置
        var absorbViewPos = RootUIManager.Instance.uiCamera.WorldToViewportPoint( transform.position );

        // シーンのカメラ上の、吸引が発生するアイコンの位置
        var iconScreenPos = sceneCamera.WorldToScreenPoint( startTransform.transform.position );

        // UIカメラ上の、吸引先のアイコンの位置
        var absorbScreenPos = RootUIManager.Instance.uiCamera.WorldToScreenPoint( transform.position );

        // エフェクト描写領域
        var viewRectSize = CommonLib.UI.UGUILibrary.DialogManager.Instance.dialogUIRoot.canvasScaler.referenceResolution;

        // Stretches the reference resolution along one axis to match the screen's aspect. With a
        // 640x1136 reference (ratio 1.775) on a 1080x1920 screen (ratio 1.778), the size becomes
        // 640x1137.8. On a 1536x2048 screen (ratio 1.333) it becomes 852x1136.
        var effectRectSize = viewRectSize;
        var hw = 1f * Screen.height / Screen.width;
        var ref_hw = 1f * viewRectSize.y / viewRectSize.x;

        if(hw >= ref_hw) {
            effectRectSize = new Vector2(viewRectSize.x, viewRectSize.x * hw);
        }
        else if(1f / ref_hw < 1f / hw) {
            effectRectSize = new Vector2(viewRectSize.y / hw, viewRectSize.y);
        }

        var sourceViewPos = new Vector3(0.0f, 0.5f, 0.0f);
        // Viewport offset from the header to the icon, shifted by half a viewport upward. An icon
        // at y 0.3 and a header at y 0.95 give y -0.15, which becomes -170.7 with a height of
        // 1137.8.
        var targetViewPos = iconViewPos - absorbViewPos + sourceViewPos;

        var sourceBasePos = new Vector3(targetViewPos.x * effectRectSize.x, targetViewPos.y * effectRectSize.y, 0.0f);
        
        if(useYOffsetAdjust) {
            m_AbsorptionEffMan.UseYOffsetAdjust = true;
        }

        PlayGetPointEffect(type, sourceBasePos, num);

        // The flag is cleared right after this one call, so it does not carry over into later
        // pickups made through the Vector3 overload.
        m_AbsorptionEffMan.UseYOffsetAdjust = false;
    }

    public void PlayGetPointEffect( AbsorptionEffType type, Vector3 pos, int num )
    {
        // The in animation starts only when no countdown is running. A repeat pickup while the
        // header is shown just restarts the countdown.
        if ( m_isAbsorption || !IsHeaderActive ) {
            m_Header.SetActive( true );
            
            if ( m_HideTime <= 0f ) {
                PlayInAnimation();
            }
            m_HideTime = m_HeaderOutTime;
        }

        m_AbsorptionEffMan.PlayEffect( (AdsorptionEffectManager.EffectType)type, pos, num, true );

        // ヘッダ更新.
        Reload( false );

        // ヘッダー数値ロールアニメーション
        switch ( type ) {
        case AbsorptionEffType.EXP:
            m_Header.StartEXPRoll( num );
            break;

        case AbsorptionEffType.STONE:
            m_Header.StartStoneRoll( num );
            break;

        case AbsorptionEffType.GOLD:
            m_Header.StartGoldRoll( num );
            break;
        }

    }

    /// <summary>
    /// Restarts the slide tween from its start and locks the header buttons while the header is in.
    /// </summary>
    private void PlayInAnimation() {
        m_isAbsorption = true;
        m_Header.GetComponent< YTweenPosition >().ResetTween();
        m_Header.SetButtonInteractable( false );
    }

    /// <summary>
    /// Plays the slide backwards and unlocks the buttons.
    /// </summary>
    private void PlayOutAnimation() {
        m_Header.GetComponent< YTweenPosition >().ReverseTween();
        m_Header.SetButtonInteractable( true ); 
    }

    // データ更新.
    public void Reload( bool forceupdate=true )
    {
        m_Header.Reload( forceupdate );
        // The plus header is refreshed only when SetActive last enabled plus mode.
        if ( m_PlusHeaderMode ) {
            m_PlusHeader.Reload( forceupdate );
        }
    }

    public void OpenRecoveryItemsDialog()
    {
        UserData userData = UserData.GetData();

        // Only a full gauge is rejected; any lower stamina goes on to fetch items.
        if ( userData.stamina == userData.stamina_max ) { // 回復不要
            AlertMessage.Instance.PlayAlert( "アルカナが消費されていないので\n回復できません。" );
            return;
        }

        StartCoroutine( LoadRecoveryItems() );
    }

    /// <summary>
    /// Shows the connecting overlay while the item request runs, then opens the recovery dialog
    /// with every item in the data pool.
    /// </summary>
    private IEnumerator LoadRecoveryItems()
    {
		Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetItem();
		Menu_NowLoading.Instance.Deactive_Connecting();

		UserItemData[] itemList = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.UserItemData).GetDataAll<UserItemData>();
		ScrambleDialogUtil.ShowDialog_ArcanaRecoveryItems(itemList);
    }

    public void OpenStoneDialog()
    {
        if ( m_isAbsorption )
            return;


        StartCoroutine( LoadBirthDay() );
    }

    /// <summary>
    /// Fetches shop information under the connecting overlay and opens the stone shop; it does
    /// nothing more if the pool returns null or no entries.
    /// </summary>
    private IEnumerator LoadBirthDay()
    {
        Menu_NowLoading.Instance.Setup_Connecting();
        yield return Apis.Api_GetShopInformation();
        Menu_NowLoading.Instance.Deactive_Connecting();

        ShopStoneData[] stoneDataList = Scramble.Lib.Api.ServerDataPool.Instance.GetList(Scramble.Lib.Api.ServerDataPool.eDataType.ShopStoneData).GetDataAll<ShopStoneData>();

		if ( stoneDataList == null || stoneDataList.Length == 0 ) {
            yield break;
        }

        ScrambleDialogUtil.ShowDialog_StoneShop( stoneDataList ); // ストーンダイアログ
    }

    public void OpenGoldDialog()
    {
        if ( m_isAbsorption )
            return;

        ScrambleDialogUtil.ShowDialog_GoldShop();
    }
}
