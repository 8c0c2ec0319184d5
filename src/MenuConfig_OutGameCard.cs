//--------------------------------------------------------------------
//
// 　メニュー用カードまわりの各種パラメータを設定する
//
//--------------------------------------------------------------------
using UnityEngine;
using Scramble.Lib.Util;
using static Scramble.Lib.Util.UGUIUtil;


/// <summary>
/// メニュー用カードまわりの各種パラメータを設定するクラス.
/// </summary>
[System.Serializable]
public class MenuConfig_OutGameCard : MonoBehaviour
{
    // シングルトンで定義.
    private static MenuConfig_OutGameCard	m_inst;

    // [InGame]や[OutGame]に関わらず登場してくるcardが[上]か[下]か.
    public enum eCardPos
    {
        /// <summary>
        /// The explicit 0 makes Top the default value of any eCardPos field.
        /// </summary>
        Top = 0,	// 上側.
        Under,		// 下側.
    }

    // 掴む角度情報.
    [SerializeField] [Header("長押し判定時間")]			public float LongPushTime;					// 長押しと判定する秒数
    [SerializeField] [Header("下側カードのつかみ情報")]	public HoldAngleInfo[] HoldAngleInfo_UnderCards;	// 掴んだ時の回転によって呼ぶ処理変えるのに使用 ※下側カードはこちらを参照して使用.
    [SerializeField] [Header("上側カードのつかみ情報")]	public HoldAngleInfo[] HoldAngleInfo_TopCards;		// 掴んだ時の回転によって呼ぶ処理変えるのに使用 ※上側カードはこちらを参照して使用.


    [SerializeField] [Header ("つかんだ際に小カードの中心点をずらす量")] public Vector2 HoldServantSCardDisplaceVec;		// カードを掴んだ際に小カードの中心点をどれだけずらすのかの設定値.(※フリック機能で使用)
    [SerializeField] [Header ("つかんだ際にアイコンの中心点をずらす量")] public Vector2 HoldServantIconDisplaceVec;		// カードを掴んだ際にアイコンの中心点をどれだけずらすのかの設定値.(※フリック機能で使用)
	[SerializeField] [Header ("タップor長押しが許可される指動かし範囲量")]	public float TapSuccessLength;							// 掴んだカードから許容できる移動量を設定.この値を超えると掴んだカードに対応するページを見る動作は行われず.
    [SerializeField] [Header ("ドラッグ判定無視量")]	public float DragAllowLength;							// 掴んだカードがドラッグ操作と判断する最低限の移動量
    [SerializeField] [Header ("ドラッグ判定となる指動かし範囲量")]	public float DragLength;								// 掴んだカードがドラッグ操作であると判断する移動量を設定. 
	[SerializeField] [Header ("フリック判定と判断する長さ")]			public float FlickStopLength;							// フリック操作での停止判断量（カードの移動量がこの値以下の場合は、フリックをしていても止まり判定とする）.

    /// <summary>
    /// These prefabs are only assigned here in the Inspector; nothing in this class instantiates
    /// them.
    /// </summary>
    [SerializeField] [Header ("中カードプレハブ")]           public GameObject PrefabMCard;           // 中カードプレハブ.
    [SerializeField] [Header ("小カードプレハブ")]           public GameObject PrefabSCard;           // 小カードプレハブ.
    [SerializeField] [Header ("アイコンプレハブ")]           public GameObject PrefabIcon;            // アイコンプレハブ.
    [SerializeField] [Header ("小カード用ドラッグスケールプレハブ")] public GameObject PrefabScaleAnim;      // ドラッグ中に拡大アニメを行うためのプレハブ（小カード用）.
    [SerializeField] [Header ("アイコン用ドラッグスケールプレハブ")] public GameObject PrefabScaleAnim_Icon; // ドラッグ中に拡大アニメを行うためのプレハブ（アイコン用）.


#region singleton_member
    /// <summary>
    /// Scene上のシングルトンを取得する(類似品に差し替え可).
    /// </summary>
    public static MenuConfig_OutGameCard Instance
    {
        // When nothing is registered, the getter looks the object up by a fixed path under
        // Main.RootTrans. If that path does not exist, Find returns null and the GetComponent call
        // throws NullReferenceException, so early access needs the object at that path.
        get
        {
            if (m_inst == null)
			{
				m_inst = Main.RootTrans.Find ("Gomi/ServantParts/MenuConfig_OutGameCard").GetComponent<MenuConfig_OutGameCard> ();
			}

            return m_inst;
        }
    }

    /// <summary>
    /// Instanceを初期化
    /// </summary>
    private void Awake()
    {
        CheckInstance();
    }

    /// <summary>
    /// 破棄時にInstanceを解放する.
    /// </summary>
    private void OnDestroy()
    {
        // This compares with Instance, not m_inst, so an empty static first triggers the path
        // lookup. Only the registered object clears the static, so destroying a rejected duplicate
        // keeps the live instance.
        if (Instance == this)
        {
            m_inst = null;
        }
    }

    /// <summary>
    /// シングルトン初期処理.
    /// </summary>
    private bool CheckInstance()
    {
        // The getter may already have found this very object by its path, so a first Awake often
        // takes the second branch. The first branch is taken when the lookup yields no component.
        if (Instance == null)
        {
            m_inst = this;
            return true;
        }
        else if (Instance == this)
        {
            return true;
        }

        // A second, different object is only reported here; it is not destroyed or registered, and
        // m_inst keeps the earlier instance.
        SingletonError.MultipleError(this);
        return false;
    }
#endregion
}
