using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// フリック操作スクロールを提供する
/// 任意のページに継承させれば動くクラスです
/// </summary>
public abstract class FingerChasePage : MonoBehaviour {
    #region FingerChaseManage.csからパラメータを代入される変数達
    /// <summary>
    /// 管理クラスから値を取得する
    /// </summary>
    [SerializeField]
    [Header("このオブジェクトの範囲")]
    Vector2 m_objectSize;

    /// <summary>
    /// ページ上に生成するインスタンス数
    /// </summary>
    [SerializeField]
    protected int m_pageObjCount;
    #endregion

    #region fingerchaseManageから値を代入
    /// <summary> クランプの基準値のポインタ (Nullなら無効) </summary>
    Vector3? m_anchor;
    /// <summary> このオブジェクトの初期座標 </summary>
    Vector3? m_startPosition;
    /// <summary> move で動いた量 </summary>
    Vector3 m_nowOffset;
    /// <summary> このオブジェクトが今ある座標 </summary>
    Vector3 m_nowPosition;

    Transform m_transform;
    PageDataBase m_data;
    #endregion
    
    public Vector2 ObjectSize {
        get {
            return m_objectSize;
        }
    }
    public Vector3 NowOffset {
        get {
            return m_nowOffset;
        }
    }
    public Vector3 NowPosition {
        get {
            return m_nowPosition;
        }
    }
    public Transform Tr {
        get {
            // This is a fallback in case Tr is read before Awake has cached the transform.
            if (m_transform == null) { m_transform = transform; }
            return m_transform;
        }
    }

    /// <summary>
    /// ページデータ
    /// </summary>
    public PageDataBase Data {
        get {
            return m_data;
        }
    }

    /// <summary>
    /// このオブジェクトの生成時のインデックス値
    /// </summary>
    public int objIndex {
        // This throws NullReferenceException until LoadBase has set m_data, and so does dataIndex.
        get { return m_data.objIdx; }
    }
    /// <summary>
    /// このオブジェクトに関連づけられてるデータに与えているIDです
    /// </summary>
    public int dataIndex {
        get { return m_data.dataIdx; }
    }

    /// <summary>
    /// データベースに値を引き渡します
    /// </summary>
    /// <param name="value"></param>
    public void SetPageObjCount(int value) {
        m_pageObjCount = value;
    }
    public void SetPosition(Vector3 localPos, Vector3 anchor) {
        m_anchor = anchor;
        SetPosition( localPos );
    }

    /// <summary>
    /// 移動初期地点を記憶して、
    /// 移動した値を初期化するメソッド
    /// </summary>
    /// <param name="localPos"></param>
    public void SetPosition(Vector3 localPos) {
        // This uses m_transform directly, so Awake must have run first.
        m_transform.localPosition = localPos;
        // The drag offset is removed from the world position, so the stored start is the undragged
        // spot. The offset is then reset to zero.
        m_transform.position -= m_nowOffset;

        m_nowPosition = m_transform.position;

        m_startPosition = m_nowPosition;

        m_nowOffset = Vector3.zero;
    }

    /// <summary>
    /// 移動距離を測るメソッド（計算のみ）
    /// すでにページを作成して入り、
    /// ページがスクロールしている可能性があるので
    /// </summary>
    /// <param name="offset"></param>
    /// <param name="isCalcPosition"></param>
    /// <returns></returns>
    public bool SetOffset(Vector3 offset, bool isCalcPosition) {
        // Before the first SetPosition there is no start point, so nothing moves and false is
        // returned.
        if(m_startPosition == null) {
            return false;
        }
        m_nowPosition = m_startPosition.Value + offset;
        m_nowOffset = offset;
        // This is compared before any move. With isCalcPosition false only the stored values
        // change, and the result tells whether the transform lags behind.
        bool result = (m_transform.position != m_nowPosition);
        if (isCalcPosition) {
            m_transform.position = m_nowPosition;
        }
        return result;
    }

    /// <summary>
    /// 個々のオブジェクトのリセット処理
    /// </summary>
    public virtual void Clear() {
    }

    /// <summary>
    /// データベースを引数に
    /// 表示に移せる待機状態のコルーチンを作っちゃいます
    /// </summary>
    /// <param name="data"></param>
    public void LoadBase(PageDataBase data) {
        m_data = data;
        // The string form stops a Load still running for earlier data, so only the latest data is
        // shown. It works only because StartCoroutine also uses the string form.
        StopCoroutine("Load");
        StartCoroutine("Load", data);
    }
    #region ロード時の上書き処理からリクエストを受け付ける機構 デフォルトではここのスクロールでは記述しない
    PageDataBase m_request;
    /// <summary>
    /// ロード可能時に受けるリクエスト
    /// </summary>
    /// <param name="data"></param>
    /// <returns>true:可能 false:既にある</returns>
    public bool SetLoadRequest(PageDataBase data) {
        // Only one request is held at a time. Later ones are rejected until ExecuteLoadRequest
        // consumes it.
        if (m_request == null) {
            m_request = data;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 更新ループで自分で呼んでもらうメソッド
    /// </summary>
    /// <returns></returns>
    public bool ExecuteLoadRequest() {
        if(m_request != null) {
            // The request is cleared after starting the load, so each request runs once.
            LoadBase(m_request);
            m_request = null;
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// 横スワイプ用
    /// </summary>
    /// <returns></returns>
    protected float GetMovedOffsetHorizon() {
        // Without an anchor the offset is measured from the world origin. For example, position x
        // 25 and anchor x 20 give 5.
        var anchorDelta = (m_anchor != null) ? (m_anchor.Value) : Vector3.zero;
        var ret = m_nowPosition.x - anchorDelta.x;
        return ret;
    }

    /// <summary>
    /// 画面外に出たもの判定
    /// </summary>
    /// <param name="cam"></param>
    public virtual void CheckScreenCulling(Camera cam) { }

    /// <summary>
    /// 該当スクロールが画面中央を示している時にコール
    /// </summary>
    /// <param name="isCurrent"></param>
    public virtual void CurrentPage(bool isCurrent) { }

    /// <summary>
    /// オブジェクトより一回だけ呼ばれるメソッド
    /// </summary>
    protected virtual void Awake() {
        m_transform = transform;
    }

    /// <summary>
    /// スクロール操作ファインドマネージャと、各アイテムに使用したメソッドを受け渡しするためのクラス
    /// </summary>
    public class PageDataBase {
        /// <summary>
        /// 自然数の整数値ID
        /// </summary>
        public int dataIdx;
        /// <summary>
        /// このオブジェクトの生成時のインデックス
        /// </summary>
        public int objIdx;
    }

    #region OverRide用抽象IEnumeratorメソッド
    /// <summary>
    /// ロード処理の上書き用コルーチンです
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    protected abstract IEnumerator Load(PageDataBase data);
    #endregion
}
