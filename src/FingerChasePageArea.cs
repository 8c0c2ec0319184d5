/*
 * Scrolls a row or column of recycled page objects by mouse drag, snaps to a page on release, and
 * loops data through a small pool when looping is on. SetupList clones the prefab into slots
 * around an anchor and loads data into them, while Start instead adopts pages already placed in
 * the scene. Each frame, Update reads mouse button 0 in CheckChase. Dragging adds to m_nowOffset,
 * and a release or MovePage picks a target page and starts an eased chase. CalcMove then advances
 * the chase and pushes the offset to every page. When the view steps past a page, LoopMove moves
 * the end page to the opposite end and queues the next data entry for it.
 */
using System;
using System.Collections.Generic;
using Scramble.Lib.Util;
using UnityEngine;

[DisallowMultipleComponent]
public class FingerChasePageArea : MonoBehaviour 
{
	/// <summary>
	/// Axis along which pages are laid out and dragged; CalcMove zeroes the other axis of the
	/// offset every frame.
	/// </summary>
	public enum eDirection {
		Horizontal,
		Vertical,
	}

	/// <summary>
	/// Converts Input.mousePosition to world space for hit tests and swipes, and is passed to each
	/// page for culling.
	/// </summary>
	[SerializeField] [Header("描画、イベント用カメラ")]
	private Camera m_camera;
 
	[SerializeField][Header("どちらの方向にスクロールするか")]
	private eDirection m_direction = eDirection.Horizontal;

	/// <summary>
	/// Width and height of the input rectangle in world units, centred on this transform plus
	/// m_areaOffset; see IsContainsArea.
	/// </summary>
	[SerializeField] [Header("このサイズが入力範囲となる")]
	private Vector2 m_areaSize = new Vector2(1.0f, 1.0f);

	[SerializeField] [Header("入力範囲のオフセット値")]
	private Vector2 m_areaOffset = new Vector2(0.0f, 0.0f);

	[SerializeField] [Header("ぶら下げるオブジェクトのプレハブ")]
	private FingerChasePage m_prefabChild;

	/// <summary>
	/// Scene-placed pages that Start puts in slots 0, 1, 2 and so on. When m_prefabChild is unset,
	/// the first one also supplies the page size for CalcTailTopPosition.
	/// </summary>
	[SerializeField] [Header("直ページ指定。直置きされている物をそのまま使用する際に使う")]
	private List<FingerChasePage> m_directPages;

	[SerializeField] [Header("ぶら下げるオブジェクトの数")]
	protected int m_PageObjectCount = 15;
	public int PageObjectCount
	{
		get { return m_PageObjectCount; }
	}
	/// <summary>
	/// Minimum axis distance between press and release before GetNearPositionPage switches pages.
	/// MovePage multiplies it by 100, so its synthetic move passes the check for any positive
	/// value.
	/// </summary>
	[SerializeField] [Header("この数値以上座標を動かすと左右に移動する")]
	private float m_moveThreshold = 1.0f;

	/// <summary>
	/// Smaller values give faster snapping; it is applied twice in the duration formula in
	/// CheckChase.
	/// </summary>
	[SerializeField] [Header("吸いつき係数、低いほど吸いつきが早い。デフォルト推奨")]
	private float m_sticks = 0.225f;

	[SerializeField] [Header("つかみ抑制角度")]
	public Scramble.Lib.Util.UGUIUtil.HoldAngleInfo[] m_holdAngleInfos;

	/// <summary>
	/// When false, drags are still tracked but their movement is not added to m_nowOffset.
	/// </summary>
	[SerializeField] [Header("スワイプによるON/OFF")]
	private bool m_isEnableScrollTap = true;

	/// <summary>
	/// Pointer distance from the press point below which movement is discarded until a drag has
	/// started.
	/// </summary>
	[SerializeField] [Header("これ以下の動き量は無視される")]
	public float m_chaseErrorLength = 0.01f;

	/// <summary>
	/// When false, LoopMove returns at once, so no page is recycled and the data index is not
	/// stepped.
	/// </summary>
	[SerializeField] [Header("ループON/OFF")]
	private bool m_isLoopEnable = true;
	[SerializeField]
	private bool m_isCalcAreaVector2 = false;

	/// <summary>
	/// When set, slot spacing comes from m_forceSetPos instead of page size. Only its axis
	/// component is used per slot, but CalcTailTopPosition uses the whole vector.
	/// </summary>
	[SerializeField] [Header("バナーの間隔を強制セット")]
	private bool m_isForceSetPos = false;
	[SerializeField]
	private Vector3 m_forceSetPos;

	private const float CHASE_ERROR = 0.001f;
	/// <summary>
	/// Pool size that SetupList builds when there are two or more data entries.
	/// </summary>
	private const int RESERVE_PAGE_COUNT = 3;
	private Action<FingerChasePage> m_onChaseFitObjectCallback;
	/// <summary>
	/// Bounds of the live pages relative to this transform, as (minX, minY, maxX, maxY). It stays
	/// null until CalcInclusionAreaSize runs, and CheckChase does nothing while it is null.
	/// </summary>
	private Vector4? m_nowInclusionObjAreaSize;
	private Vector4? m_nowDirectInclusionObjAreaSize;
	private Vector3? m_lastMousePosition;
	/// <summary>
	/// Pointer position of a captured press, or null when there is none. Each write also sets
	/// m_mouseSpeed: null resets it to 1, and a new value after a non-null one gives 1 plus the x
	/// distance moved. For example, moving from x 2.0 to 2.5 gives 1.5.
	/// </summary>
	private Vector3? lastMousePosition
	{
		get
		{
			return m_lastMousePosition;
		}
		set
		{
			if(!value.HasValue)
			{
				m_mouseSpeed = 1.0f;
			}
			else if(m_lastMousePosition != null)
			{
				m_mouseSpeed = 1.0f+ Mathf.Abs(value.Value.x- m_lastMousePosition.Value.x);
			}
			m_lastMousePosition = value;
		}
	}
	private Vector3 m_nowForce;
	public Vector3 NowForce
	{
		get { return m_nowForce; }
		set { m_nowForce = value; }
	}
	/// <summary>
	/// Accumulated scroll offset that CalcMove sends to every page each frame. Drags add to it, and
	/// chases ease it toward m_lastChasePositionTo.
	/// </summary>
	private Vector3 m_nowOffset;
	private Transform m_tr;
	/// <summary>
	/// Page the view is settled on or chasing toward; it is the pivot for picking neighbours.
	/// </summary>
	private FingerChasePage m_lastChaseTarget;
	/// <summary>
	/// Start and end offsets of the eased chase; m_chaseT counts up toward m_lastChaseDuration.
	/// </summary>
	private Vector3 m_lastChasePositionFrom;
	private Vector3 m_lastChasePositionTo;
	private float m_chaseT;
	private float m_lastChaseDuration;
	private List<FingerChasePage> m_nowPages;
	private int m_nowDataIdx;
	/// <summary>
	/// Every write passes through TrimPageIndex, so the value stays within the data range.
	/// </summary>
	private int nowDataIdx
	{
		get { return m_nowDataIdx; }
		set { m_nowDataIdx = TrimPageIndex(value); }
	}
	/// <summary>
	/// Wraps any index into the range 0 to count - 1, or returns 0 when there is no data. A
	/// negative index is first shifted by a multiple of the count: -2 with 5 entries becomes -2 +
	/// 10 = 8, and 8 % 5 = 3.
	/// </summary>
	private int TrimPageIndex(int index)
	{
		if (m_datas == null)
			return 0;
		int len = m_datas.Count;
		if (len == 0)
			return 0;
		if (index < 0)
			index += len * -index;
		index %= len;
		return index;
	}
	/// <summary>
	/// True while a chase runs; CheckChase and MovePage are skipped until it ends.
	/// </summary>
	public bool isAutoMove
	{
		get;
		private set;
	}
	protected List<FingerChasePage.PageDataBase> m_datas;
	private Vector3 m_lastTapPosition;
	private Transform m_anchor;

	public Vector2 movePosition
	{
		get
		{
			FingerChasePage current = GetPageAtDataIndex(nowDataIdx);
			if (current == null)
				return Vector2.zero;
			return current.transform.localPosition;
		}
	}

	public Camera GetCamera()
	{
		return m_camera;
	}

	/// <summary>
	/// Linear search that returns null when no page matches. Every pooled page must have Data set,
	/// because it is dereferenced.
	/// </summary>
	public FingerChasePage GetPageAtDataIndex( int dataIdx )
	{
		FingerChasePage obj = null;
		for (int i = 0; i < m_nowPages.Count; i++)
		{
			if (m_nowPages[i].Data.dataIdx == dataIdx)
			{
				obj = m_nowPages[i];
				break;
			}
		}
		return obj;
	}

	public List<FingerChasePage> GetPageAll()
	{
		return m_nowPages;
	}

	private bool m_isEnableScroll;
	/// <summary>
	/// Disabling drops any captured press and restarts a chase from the current offset toward the
	/// last chase end, so a partial drag settles back.
	/// </summary>
	public void SetEnableScroll (bool isEnable)
	{
		m_isEnableScroll = isEnable;
		lastMousePosition = null;
		if (!isEnable)
		{
			m_lastChasePositionFrom = m_nowOffset;
			m_chaseT = 0.0f;
			isAutoMove = true;
		}
	}
	public bool GetEnableScroll()
	{
		return m_isEnableScroll;
	}
	public void SetOnChaseFitObjectCallback(Action<FingerChasePage> onChaseFitCallback)
	{
		m_onChaseFitObjectCallback = onChaseFitCallback;
	}

	protected void UpdateDataAll(List<FingerChasePage.PageDataBase> datas)
	{
		m_datas = datas;
	}
	
	/// <summary>
	/// Destroys old pages, builds the pool and loads data around startPageIdx. With two or more
	/// entries, len is always 3, so pages sit at offsets -1, 0 and 1 and the middle one becomes the
	/// target. With one entry, a single page sits at 0; with none, the method returns after
	/// clearing.
	/// </summary>
	public void SetupList( List<FingerChasePage.PageDataBase> datas, Transform anchor, int startPageIdx = 0 )
	{
		Clear();
		ClearObj();

		m_datas = datas;
		m_anchor = anchor;
		
		if (m_datas.Count > 1)
		{
			int len = Mathf.Max( Mathf.Min( m_datas.Count, RESERVE_PAGE_COUNT ), RESERVE_PAGE_COUNT );
			int offsetMin = -Mathf.FloorToInt( len / 2.0f );
			int offsetMax = -offsetMin;

			for( int i = offsetMax, k = offsetMin; k <= i; k++ )
			{
				AddObj( k, anchor );
			}
			m_lastChaseTarget = m_nowPages[1];
			
		}
		else if (m_datas.Count > 0)
		{
			AddObj( 0, anchor );
			m_lastChaseTarget = m_nowPages[0];
		}
		else
		{
			return;
		}
		// データロード
		ReloadPageDatasAll(startPageIdx);
	}
	/// <summary>
	/// Builds the same pool as SetupList but loads no data into the pages.
	/// </summary>
	public void SetupListNoLoad( List<FingerChasePage.PageDataBase> datas, Transform anchor, int startPageIdx = 0 )
	{
		Clear();
		ClearObj();

		m_datas = datas;
		m_anchor = anchor;
		
		if (m_datas.Count > 1)
		{
			int len = Mathf.Max( Mathf.Min( m_datas.Count, RESERVE_PAGE_COUNT ), RESERVE_PAGE_COUNT );
			int offsetMin = -Mathf.FloorToInt( len / 2.0f );
			int offsetMax = -offsetMin;

			for( int i = offsetMax, k = offsetMin; k <= i; k++ )
			{
				AddObj( k, anchor );
			}
			m_lastChaseTarget = m_nowPages[1];
			
		}
		else if (m_datas.Count > 0)
		{
			AddObj( 0, anchor );
			m_lastChaseTarget = m_nowPages[0];
		}
	}

	/// <summary>
	/// Acts as if the pointer had moved 100 times m_moveThreshold along the axis. With isNext the
	/// simulated move is positive, so the nearest page on the lower side is picked. Setting
	/// lastMousePosition and m_isCallMovePage makes the next CheckChase take the release path and
	/// start the chase.
	/// </summary>
	public void MovePage( bool isNext )
	{
		if (m_lastChaseTarget == null)
		{
			return;
		}
		if (isAutoMove)
		{
			return;
		}
		float moveThreshold = m_moveThreshold * 100.0f;
		moveThreshold = isNext ? moveThreshold : -moveThreshold;
		Vector3 pos = m_lastChaseTarget.Tr.position;
		Vector3 movePos = new Vector3( pos.x + moveThreshold, pos.y + moveThreshold, pos.z );
		FingerChasePage targetObj = GetNearPositionPage( pos, movePos );
		if (targetObj == null)
		{
			return;
		}
		lastMousePosition = Vector3.zero;
		SetNowChaseObject( targetObj );
		LoopMove(isNext);
		m_isCallMovePage = true;
	}
	private void CheckScreenCulling()
	{
		if( m_nowPages == null )
		{
			return;
		}
		foreach( var obj in m_nowPages )
		{
			if (obj == null)
			{
				continue;
			}
			obj.CheckScreenCulling( m_camera );
		}
	}

	/// <summary>
	/// Computes a slot position as page size divided by the anchor's world scale, times the offset.
	/// For example, width 2 under an anchor scaled 0.5 gives 4 per slot, so offset -1 is at x = -4.
	/// </summary>
	private Vector3 CalcStartUpObjPosition(int offset, FingerChasePage obj )
	{
		Vector2 size = obj.ObjectSize;
		Vector3 scl = m_anchor.lossyScale;
		scl.x = 1.0f / scl.x;
		scl.y = 1.0f / scl.y;
		scl.z = 1.0f;
		float x = 0;
		float y = 0;
		if( m_direction == eDirection.Horizontal )
		{
			x = (size.x * scl.x) * offset;
		}
		else
		{
			y = (size.y * scl.y) * offset;
		}
		if (m_isForceSetPos)
		{
			if (m_direction == eDirection.Horizontal)
			{
				x = m_forceSetPos.x * offset;
			}
			else
			{
				y = m_forceSetPos.y * offset;
			}
		}
		return new Vector3( x, y, 0.0f );
	}

	/// <summary>
	/// Returns a point one spacing past the page with the largest coordinate when isTail, or before
	/// the smallest otherwise. It returns zero when there is no size template or no page.
	/// </summary>
	private Vector3 CalcTailTopPosition( bool isTail )
	{
		FingerChasePage prefab = m_prefabChild;
		if (prefab == null)
		{
			prefab = m_directPages.Count > 0 ? m_directPages[0] : null;
			if( prefab == null )
			{
				return Vector3.zero;
			}
		}
		Vector2 size = prefab.ObjectSize;
		Vector3 scl = m_anchor.lossyScale;
		scl.x = 1.0f / scl.x;
		scl.y = 1.0f / scl.y;
		scl.z = 1.0f;
		Vector3 offset = Vector3.zero;
		if( m_direction == eDirection.Horizontal )
		{
			offset.x = size.x * scl.x;
		}
		else
		{
			offset.y = size.y * scl.y;
		}
		if (m_isForceSetPos)
		{
			offset = m_forceSetPos;
		}

		Vector3 result = Vector3.zero;
		FingerChasePage obj = SearchPositionObj( isTail );
		if( obj != null )
		{
			Vector3 pos = obj.Tr.localPosition;
			result = isTail ? pos + offset : pos - offset;
		}

		return result;
	}

	/// <summary>
	/// Returns the page with the largest local axis coordinate when isTail, otherwise the smallest.
	/// Ties keep the earlier page, and an empty pool gives null.
	/// </summary>
	private FingerChasePage SearchPositionObj( bool isTail )
	{
		float posParam = 0.0f;
		FingerChasePage targetObj = null;
		for( int i = 0; i < m_nowPages.Count; i++ )
		{
			float pos = 0.0f;
			if( m_direction == eDirection.Horizontal )
			{
				pos = m_nowPages[i].Tr.localPosition.x;
			}
			else
			{
				pos = m_nowPages[i].Tr.localPosition.y;
			}
			
			bool isSet = targetObj == null;
			if (targetObj != null)
			{
				isSet = (isTail && posParam < pos) || (!isTail && posParam > pos);
			}
			if (isSet)
			{
				targetObj = m_nowPages[i];
				posParam = pos;
			}
		}
		return targetObj;
	}

	/// <summary>
	/// Set by MovePage so the next CheckChase treats the frame like a release; cleared there after
	/// use.
	/// </summary>
	private bool m_isCallMovePage;

	#region LISTOBJ_CONTROLL

	private void AddObj( int offset, Transform anchor )
	{
		GameObject instObj = Instantiate( m_prefabChild.gameObject );
		FingerChasePage instFCP = instObj.GetComponent<FingerChasePage>();

		AddObjInner( offset, instFCP, anchor );
	}
	/// <summary>
	/// Parents the page under the anchor with unit scale, places it in its slot, adds it to the
	/// pool and recomputes the bounds.
	/// </summary>
	private void AddObjInner(int offset, FingerChasePage obj, Transform anchor)
	{
		Transform instTf = obj.Tr;
		Vector3 addPosition = CalcStartUpObjPosition( offset, obj );
		instTf.SetParent( anchor );
		instTf.localScale = Vector3.one;
		obj.SetPageObjCount( m_PageObjectCount );
		obj.SetPosition( addPosition, anchor.position );

		// 内包オブジェクトリストへの追加
		m_nowPages.Add( obj );
		CalcInclusionAreaSize();
	}
	/// <summary>
	/// Destroys every pooled page immediately, including pages adopted from m_directPages.
	/// </summary>
	private void ClearObj()
	{
		for( int i = 0; i < m_nowPages.Count; i++ )
		{
			m_nowPages[i].Clear();
			DestroyImmediate( m_nowPages[i].gameObject );
		}
		m_nowPages.Clear();
		CalcInclusionAreaSize();
	}

	/// <summary>
	/// Stamps the entry with its own index and pool slot before loading, so lookups by dataIdx and
	/// objIdx match.
	/// </summary>
	private void LoadPageBase( int pageIdx, int dataIdx, bool isCurrent )
	{
		m_datas[dataIdx].dataIdx = dataIdx;
		m_datas[dataIdx].objIdx = pageIdx;
		m_nowPages[pageIdx].LoadBase( m_datas[dataIdx] );
		m_nowPages[pageIdx].CurrentPage( isCurrent );
	}
	/// <summary>
	/// With two entries, the three slots show the other entry, the current one, then the other
	/// again; index 0 gives 1, 0, 1. Otherwise each slot gets the current index shifted by its
	/// distance from the centre slot, wrapped. With 5 entries, index 4 gives 3, 4, 0.
	/// </summary>
	private void ReloadPageDatasAll( int nowIndex )
	{
		nowDataIdx = nowIndex;

		if( m_datas.Count <= 2)
		{
			//データが減った場合
			if (m_datas.Count <= 1)
			{
				LoadPageBase(0, 0, true);
			}
			else
			{
				LoadPageBase(0, 1 - nowDataIdx, false);
				LoadPageBase(1, nowDataIdx, true);
				LoadPageBase(2, 1 - nowDataIdx, false);
			}
		}
		else
		{
			//通常
			int listMax = m_nowPages.Count;
			int center = Mathf.FloorToInt( listMax / 2.0f );
			for( int i = 0; i < listMax; i++ )
			{
				int index = TrimPageIndex(nowDataIdx + (i - center));

				LoadPageBase( i, index, i == center );
			}
		}
	}

	/// <summary>
	/// Takes a one-based index: 1 loads entry 0, 0 wraps to the last entry, and count + 1 wraps to
	/// 0. Only a current load moves nowDataIdx.
	/// </summary>
	public void LoadPageData( int nowIndex, bool isCurrent, int pageNo )
	{
		int newIndex = nowIndex - 1;
		int dataCount = m_datas.Count;
		if( newIndex < 0 )
		{
			newIndex = m_datas.Count - 1;
		}
		if( newIndex >= m_datas.Count )
		{
			newIndex = 0;
		}
		LoadPageBase( pageNo, newIndex, isCurrent );
		if( isCurrent )
		{
			nowDataIdx = newIndex;
		}
	}

	/// <summary>
	/// Moves the page found by SearchPositionObj(isNext) one spacing beyond the opposite end. The
	/// current index steps by -1 for isNext and +1 otherwise. The moved page then gets the entry
	/// half the pool size further in that direction, so 3 pages give a range of 1.
	/// </summary>
	private void LoopMove( bool isNext )
	{
		if (!m_isLoopEnable)
		{
			return;
		}

		bool isTail = !isNext;
		Vector3 tailPosition = CalcTailTopPosition( isTail );
		FingerChasePage objClone = SearchPositionObj( isNext );
		objClone.SetPosition( tailPosition );
		if (m_datas != null)
		{
			//データが存在する場合のみ
			nowDataIdx = MathUtil.Loop( nowDataIdx, isNext ? -1 : 1, m_datas.Count );
			int dataIdx = nowDataIdx;
			if( m_datas.Count >= 2 )
			{
				int range = Mathf.FloorToInt( m_nowPages.Count / 2.0f );
				dataIdx = MathUtil.Loop( nowDataIdx, isNext ? -range : range, m_datas.Count );
			}
			m_datas[dataIdx].objIdx = objClone.objIndex;
			m_datas[dataIdx].dataIdx = dataIdx;
			// Only a request is queued here; CalcMove calls ExecuteLoadRequest on every page when
			// the chase finishes.
			objClone.SetLoadRequest( m_datas[dataIdx] );
		}
		foreach( var obj in m_nowPages )
		{
			obj.CurrentPage( obj.Data.dataIdx == nowDataIdx );
		}
	}
	#endregion


	#region BASE
	/// <summary>
	/// Creates the pool list and resets scroll state when the component wakes.
	/// </summary>
	void Awake()
	{
		Clear();
	}

	// Use this for initialization
	void Start () {
		// Adopted pages sit at offsets 0, 1, 2 and so on, and the first becomes the target. The
		// bounds are computed either way so that CheckChase can start.
		if (m_directPages.Count > 0)
		{
			m_anchor = this.transform;
			for (int i = 0; i < m_directPages.Count; i++)
			{
				AddObjInner(i, m_directPages[i], this.transform);
			}
			m_lastChaseTarget = m_nowPages[0];
		}

		CalcInclusionAreaSize();
	}

	/// <summary>
	/// Resets scroll, chase and input state but keeps the page list; only ClearObj destroys pages.
	/// </summary>
	void Clear()
	{
		if( m_nowPages == null )
		{
			m_nowPages = new List<FingerChasePage>();
		}
		m_isDragScrolling = false;
		m_nowForce = Vector3.zero;
		m_nowOffset = Vector3.zero;
		m_tr = this.transform;
		m_nowInclusionObjAreaSize = null;
		m_lastTapPosition = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue );

		//設定
		m_isEnableScroll = true;
		//計算系リセット
		m_lastChaseDuration = 0.0f;
		m_lastChasePositionFrom = Vector3.zero;
		m_lastChasePositionTo = Vector3.zero;
		m_lastTapPosition = Vector3.zero;
		nowDataIdx = 0;
		m_chaseT = 0.0f;
	}

	// Update is called once per frame
	void Update () {
		if (!isAutoMove)
		{
			CheckChase();
		}
		CalcMove();
		CheckScreenCulling();
	}
	#endregion

	private bool m_isDragScrolling;

	/// <summary>
	/// Handles mouse button 0 each frame. A release or MovePage settles on a target and starts a
	/// chase. A press inside the area captures the start point. A hold turns pointer movement into
	/// offset once it passes the distance and angle checks.
	/// </summary>
	private void CheckChase()
	{
		if( !m_nowInclusionObjAreaSize.HasValue )
		{
			//内包オブジェクトの領域が存在しない場合は探さない
			return;
		}
		bool isEnableScroll = m_isEnableScroll;
		bool bIsMouseDown = Input.GetMouseButtonDown( 0 );
		bool isMouseHold = Input.GetMouseButton( 0 );
		bool isMouseUp = Input.GetMouseButtonUp( 0 );
		// A missing target also enters this path, so one is chosen by its distance to the centre.
		if (isMouseUp || m_lastChaseTarget == null || m_isCallMovePage)
		{
			if (lastMousePosition != null && isEnableScroll)
			{
				bool isLastMouseNullBeforeReset = lastMousePosition == null;
				lastMousePosition = null;
				m_nowForce = Vector3.zero;
				if (m_lastChaseTarget == null)
				{
					SetNowChaseObject( CheckCurrentObject(null) );
				}

				else if (isMouseUp && !isLastMouseNullBeforeReset && IsContainsArea(m_lastTapPosition) && !isAutoMove && !m_isCallMovePage)
				{
					FingerChasePage targetObj = m_lastChaseTarget;
					FingerChasePage currentObj = CheckCurrentObject( m_lastTapPosition );
					m_lastTapPosition = new Vector3( float.MaxValue, float.MaxValue, float.MaxValue );

					//現在再生再生していたオブジェクトと違う場合
					if( targetObj != currentObj && currentObj != null )
					{
						bool isLoopNext = false;
						if( m_direction == eDirection.Horizontal )
						{
							isLoopNext = targetObj.Tr.position.x > currentObj.Tr.position.x;
						}
						else
						{
							isLoopNext = targetObj.Tr.position.y > currentObj.Tr.position.y;
						}

						SetNowChaseObject( currentObj );
						LoopMove(isLoopNext);
					}
				}
				if (m_lastChaseTarget != null)
				{
					Vector3 tgtPos = m_tr.position + m_nowOffset;
					m_lastChasePositionTo = tgtPos - m_lastChaseTarget.NowPosition;
					m_lastChasePositionFrom = m_nowOffset;
					//吸いつき判定には｢squareMagnitude｣は当てない
					float error = 0.0f;
					if( m_direction == eDirection.Horizontal )
					{
						error = Mathf.Abs( Mathf.Abs( m_lastChasePositionFrom.x ) - Mathf.Abs( m_lastChasePositionTo.x ) );
					}
					else
					{
						error = Mathf.Abs( Mathf.Abs( m_lastChasePositionFrom.y ) - Mathf.Abs( m_lastChasePositionTo.y ) );
					}
					error *= m_sticks;
					// The duration is max(error * m_sticks, 0.1) * m_sticks. At the default 0.225,
					// the shortest snap is 0.0225, and an error of 2 gives 0.45 * 0.225, about
					// 0.10.
					m_lastChaseDuration = Mathf.Max( error, 0.1f ) * m_sticks;
					m_chaseT = 0.0f;
					isAutoMove = true;
				}
			}
		}
		if(isMouseUp || m_isCallMovePage)
		{
			m_isDragScrolling = false;
			m_isCallMovePage = false;
		}
		// A press outside the area is ignored, which leaves lastMousePosition null so the hold
		// branch does nothing.
		if (bIsMouseDown && isEnableScroll)
		{
			Vector3 mousePos = m_camera.ScreenToWorldPoint( Input.mousePosition );
			if (IsContainsArea( mousePos ))
			{
				lastMousePosition = mousePos;
				m_lastTapPosition = mousePos;
				m_nowForce = Vector3.zero;
			}
		}
		else if (isMouseHold)
		{
			if (lastMousePosition != null && isEnableScroll)
			{
				Vector3 mousePos = m_camera.ScreenToWorldPoint( Input.mousePosition );
				m_nowForce = mousePos - lastMousePosition.Value;
				m_nowForce.z = 0.0f;
				
				float distance = (mousePos - m_lastTapPosition).magnitude;
				// Until a drag starts, lastMousePosition stays at the press point, so movement is
				// measured from there. Short moves, and moves for which UGUIUtil.IsHoldAngle
				// returns true, are zeroed.
				if (distance < m_chaseErrorLength && !m_isDragScrolling)
				{
					m_nowForce = Vector2.zero;
				}
				else if (!m_isDragScrolling)
				{
					bool isHoldAngle = UGUIUtil.IsHoldAngle(m_lastTapPosition, mousePos, m_holdAngleInfos);
					if (isHoldAngle)
					{
						m_nowForce = Vector2.zero;
					}
					else
					{
						m_isDragScrolling = true;
					}
				}
				else
				{
					// Once dragging, the stored position advances, so later forces measure
					// movement since the last update.
					lastMousePosition = mousePos;
				}
				if (!m_isEnableScrollTap)
				{
					//外部制御で直接オフセットを動かしているのでnowForce（スワイプによる加算移動が行われないように）
					m_nowForce = Vector2.zero;
				}
				m_nowOffset += m_nowForce;
			}
		}
	}
	// Mathfの吸いつきと少し違う
	// イージング関数で挙動を制御
	private float m_mouseSpeed = 1.0f;
	private void CalcMove()
	{
		if (isAutoMove)
		{
			// t rises from 0 to 1 as m_chaseT grows by deltaTime scaled by m_mouseSpeed.
			float t = Mathf.Min( m_chaseT / m_lastChaseDuration, 1.0f );
			if (t >= 1.0f)
			{
				// At the end, the offset snaps exactly to its target and queued page loads run.
				m_chaseT = m_lastChaseDuration;
				m_nowOffset = m_lastChasePositionTo;
				isAutoMove = false;

				//停止ページの情報ロード
				for( int i = 0; i < m_nowPages.Count; i++ )
				{
					m_nowPages[i].ExecuteLoadRequest();
				}
			}
			else
			{
				// Ease-out curve 1 - (t - 1)^2: t = 0.5 gives 0.75, so most of the distance is
				// covered early.
				float scl = (-(t - 1) * (t - 1)) + 1;
				m_chaseT += Time.deltaTime * m_mouseSpeed;
				m_nowOffset = (m_lastChasePositionTo * scl) + (m_lastChasePositionFrom * (1.0f - scl));
			}
		}

		// 禁止された移動を防ぐため
		float nowPos = 0.0f;
		// Zeroing the other axis keeps diagonal drags from pushing pages off their line.
		if( m_direction == eDirection.Horizontal )
		{
			m_nowOffset.y = 0.0f;
			nowPos = m_lastChasePositionTo.x - m_nowOffset.x;
		}
		else
		{
			m_nowOffset.x = 0.0f;
			nowPos = m_lastChasePositionTo.y - m_nowOffset.y;
		}

		bool isNext = nowPos > 0;
		int updateObjIdx = -1;
		if( m_datas != null && nowPos > CHASE_ERROR )
		{
			MathUtil.Loop( nowDataIdx, isNext ? -1 : 1, m_datas.Count );
		}
		foreach( var obj in m_nowPages )
		{
			if (obj == null)
			{
				continue;
			}
			if (obj.Data == null)
			{
				continue;
			}
			bool isSetCallbackAutoMoveComplete = updateObjIdx != obj.Data.dataIdx;
			obj.SetOffset( m_nowOffset, isSetCallbackAutoMoveComplete);
		}
	}

	/// <summary>
	/// Open-rectangle test: centred at the origin with size (1, 1), x must lie strictly between
	/// -0.5 and 0.5. While any dialog is open, every point counts as outside.
	/// </summary>
	private bool IsContainsArea( Vector3 pos )
	{
		Vector3 tgtPos = m_tr.position;
		Vector2 halfAreaSize = m_areaSize * 0.5f;
		tgtPos.x += m_areaOffset.x;
		tgtPos.y += m_areaOffset.y;
		if (	tgtPos.x - halfAreaSize.x < pos.x && tgtPos.x + halfAreaSize.x > pos.x
			&&	tgtPos.y - halfAreaSize.y < pos.y && tgtPos.y + halfAreaSize.y > pos.y )
		{
			//ダイアログが開いている間は入力範囲外とする
			return true && !(CommonLib.UI.UGUILibrary.DialogManager.Instance.OpenDialogCount > 0);
		}
		return false;
	}

	/// <summary>
	/// The callback fires only when the target changes, before the field is updated.
	/// </summary>
	private void SetNowChaseObject( FingerChasePage obj )
	{
		if( m_lastChaseTarget != obj )
		{
			if (m_onChaseFitObjectCallback != null)
			{
				m_onChaseFitObjectCallback(obj);
			}
			m_lastChaseTarget = obj;
		}
	}

	/// <summary>
	/// With a press position, returns the neighbour chosen by the swipe to the current pointer, or
	/// null below the threshold. Without one, returns the page closest to this transform along the
	/// axis; on ties the later page wins.
	/// </summary>
	private FingerChasePage CheckCurrentObject( Vector3? prevTapPos )
	{
		FingerChasePage targetObj = null;
		if (prevTapPos != null)
		{
			Vector3 nowTapPos = m_camera.ScreenToWorldPoint(Input.mousePosition);
			targetObj = GetNearPositionPage( prevTapPos.Value, nowTapPos );
		}
		else
		{
			float minParam = float.MaxValue;
			Vector3 centerPos = m_tr.position;
			foreach( var obj in m_nowPages )
			{
				if( obj == null )
				{
					continue;
				}
				Vector2 dstVec = obj.NowPosition - centerPos;
				float param = m_direction == eDirection.Horizontal ? dstVec.x : dstVec.y;
				param = Mathf.Abs( param );
				if( minParam < param )
				{
					continue;
				}
				minParam = param;
				targetObj = obj;
			}
		}
		
		return targetObj;
	}

	/// <summary>
	/// Ignores moves shorter than m_moveThreshold. A positive sign, meaning the pointer moved
	/// toward lower coordinates, picks the page with the smallest coordinate above the target. A
	/// negative sign picks the largest below it. Null means no page lies on that side.
	/// </summary>
	private FingerChasePage GetNearPositionPage( Vector3 prevPos, Vector3 nowPos )
	{
		FingerChasePage result = null;
		float moveThreshold = 0.0f;
		moveThreshold = m_direction == eDirection.Horizontal ? prevPos.x - nowPos.x : prevPos.y - nowPos.y;
		float sign = Mathf.Sign( moveThreshold );
		moveThreshold *= sign;
		if (moveThreshold < m_moveThreshold)
		{
			return null;
		}
		Vector3 pos = m_lastChaseTarget.Tr.position;
		float pivotPos = m_direction == eDirection.Horizontal ? pos.x : pos.y;
		float initParam = sign > 0.0f ? float.MaxValue : float.MinValue;
		Vector3 checkPos = new Vector3( initParam, initParam, initParam );
		for( int i = 0; i < m_nowPages.Count; i++ )
		{
			if (m_lastChaseTarget == m_nowPages[i])
			{
				continue;
			}
			if (result != null)
			{
				checkPos = result.Tr.position;
			}
			float paramCheckPos = m_direction == eDirection.Horizontal ? checkPos.x : checkPos.y;
			Vector3 checkPosCmp = m_nowPages[i].Tr.position;
			float paramCheckPosCmp = m_direction == eDirection.Horizontal ? checkPosCmp.x : checkPosCmp.y;
			if( (sign > 0.0f && pivotPos < paramCheckPosCmp && paramCheckPos > paramCheckPosCmp)
			||	(sign < 0.0f && pivotPos > paramCheckPosCmp && paramCheckPos < paramCheckPosCmp) )
			{
				result = m_nowPages[i];
			}
		}
		return result;
	}

	#region CHECK_INCLUSION_CULLING
	/// <summary>
	/// Recomputes bounds for both the pool and m_directPages, creating either list if it is
	/// missing.
	/// </summary>
	private void CalcInclusionAreaSize()
	{
		if( m_nowPages == null )
		{
			m_nowPages = new List<FingerChasePage>();
		}
		CalcInclusionAreaSizeBase( m_nowPages, ref m_nowInclusionObjAreaSize );
		if( m_directPages == null )
		{
			m_directPages = new List<FingerChasePage>();
		}

		CalcInclusionAreaSizeBase(m_directPages, ref  m_nowDirectInclusionObjAreaSize);
	}

	/// <summary>
	/// Builds a box over each page's world position plus or minus half its ObjectSize, then shifts
	/// it relative to this transform. An empty list leaves the extremes near float.MaxValue and
	/// float.MinValue, but the result still has a value.
	/// </summary>
	private void CalcInclusionAreaSizeBase( List<FingerChasePage> list, ref Vector4? outData )
	{
		outData = new Vector4( float.MaxValue, float.MaxValue, float.MinValue, float.MinValue );
		Vector4 result = outData.Value;
		foreach( var tgt in list )
		{
			if( tgt == null )
			{
				continue;
			}
			Vector3 pos = tgt.transform.position;
			Vector2 halfSize = tgt.ObjectSize * 0.5f;
			Vector2 p1 = new Vector2( pos.x - halfSize.x, pos.y - halfSize.y );
			Vector2 p2 = new Vector2( pos.x + halfSize.x, pos.y + halfSize.y );
			if( result.x > p1.x )
			{
				result.x = p1.x;
			}
			if( result.y > p1.y )
			{
				result.y = p1.y;
			}
			if( result.z < p1.x )
			{
				result.z = p1.x;
			}
			if( result.w < p1.y )
			{
				result.w = p1.y;
			}
			if( result.x > p2.x )
			{
				result.x = p2.x;
			}
			if( result.y > p2.y )
			{
				result.y = p2.y;
			}
			if( result.z < p2.x )
			{
				result.z = p2.x;
			}
			if( result.w < p2.y )
			{
				result.w = p2.y;
			}
			outData = result;
		}
		//座標で加算されてはたまらないからね
		if( m_tr == null )
		{
			m_tr = this.transform;
		}
		Vector3 myPos = m_tr.position;
		result.x -= myPos.x;
		result.z -= myPos.x;
		result.y -= myPos.y;
		result.w -= myPos.y;
		outData = result;
	}
	#endregion
}
