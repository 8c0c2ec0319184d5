/*
 * Lays out a grid of reusable cells on a scrolling content rect and recycles them. Start creates a
 * fixed number of cells, optionally one per frame, and places each one by its index. Update
 * watches how many row pitches the content has moved and carries whole rows from one edge to the
 * other, shifting firstIndex and lastIndex together. Whenever a cell takes a new index,
 * onChangeItem is raised so the owner can fill it. ResetObject jumps the index range to a given
 * row, using the same cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Common.OutGame.PossessionCardListView
{
  public class LoopScrollGroup : MonoBehaviour
  {
    [SerializeField]
    private RectTransform m_scrollRect;
    [SerializeField]
    private RectTransform m_instanceObject;
    [SerializeField]
    private Vector2 m_cellSize;
    [SerializeField]
    private Vector2 m_spacing;
    /// <summary>
    /// x is the column count; it is cast to int for row sizes and used as a float divisor in
    /// SetPosition.
    /// </summary>
    [SerializeField]
    private Vector2 m_maxCount;
    public LoopScrollGroup.ItemChangeEvent onChangeItem;
    [SerializeField]
    private int m_firstInstanceItemCount = 50;
    private bool m_initializeStop;
    private GameObject m_cachedGameObject;
    private RectTransform m_cachedRectTransform;

    public RectTransform scrollRect
    {
      get
      {
        return this.m_scrollRect;
      }
      set
      {
        this.m_scrollRect = value;
      }
    }

    public Vector2 cellSize
    {
      get
      {
        return this.m_cellSize;
      }
    }

    public Vector2 spacing
    {
      get
      {
        return this.m_spacing;
      }
    }

    public Vector2 maxCount
    {
      get
      {
        return this.m_maxCount;
      }
    }

    /// <summary>
    /// Row the content was on when it was last handled; starts at 0.
    /// </summary>
    public int currentLine { private set; get; }

    public int firstIndex { get; private set; }

    public int lastIndex { get; private set; }

    public List<RectTransform> childs { get; private set; }

    public bool isInitialized { get; private set; }

    /// <summary>
    /// While true, Start waits before creating any cell.
    /// </summary>
    public bool initializeStop
    {
      get
      {
        return this.m_initializeStop;
      }
      set
      {
        this.m_initializeStop = value;
      }
    }

    /// <summary>
    /// When true, Start yields one frame after each cell, spreading creation over frames.
    /// </summary>
    public bool enableIntervalInitializeMode { get; set; }

    public GameObject cachedGameObject
    {
      get
      {
        if (this.m_cachedGameObject == null)
          this.m_cachedGameObject = this.gameObject;
        return this.m_cachedGameObject;
      }
    }

    public RectTransform cachedRectTransform
    {
      get
      {
        if (this.m_cachedRectTransform == null)
          this.m_cachedRectTransform = this.GetComponent<RectTransform>();
        return this.m_cachedRectTransform;
      }
    }

    private void Awake()
    {
      this.isInitialized = false;
      this.enableIntervalInitializeMode = false;
      this.m_cachedGameObject = this.gameObject;
      this.m_cachedRectTransform = this.GetComponent<RectTransform>();
      this.childs = new List<RectTransform>();
      this.onChangeItem = new LoopScrollGroup.ItemChangeEvent();
    }

    private IEnumerator Start()
    {
      while (this.initializeStop)
        yield return null;
      int itemIndex=0;
      while (itemIndex < this.m_firstInstanceItemCount)
      {
        RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(this.m_instanceObject, this.cachedRectTransform, false);
        rectTransform.sizeDelta = this.m_cellSize;
        rectTransform.pivot = Vector2.up;
        rectTransform.anchorMax = Vector2.up;
        rectTransform.anchorMin = Vector2.up;
        this.SetPosition(itemIndex, rectTransform);
        this.childs.Add(rectTransform);
        this.onChangeItem.Invoke(itemIndex, rectTransform);
        if (this.enableIntervalInitializeMode)
          yield return null;
        ++itemIndex;
      }
      this.firstIndex = 0;
      // With the default 50, this gives indices 0 to 49.
      this.lastIndex = this.m_firstInstanceItemCount - 1;
      // Update does nothing until this is set, so scrolling is ignored while the grid is half
      // built.
      this.isInitialized = true;
    }

    private void Update()
    {
      if (this.m_scrollRect == null || !this.isInitialized)
        return;
      // Content position in scroll rect space; its y grows as the content moves up.
      Vector3 localPosition = this.scrollRect.InverseTransformPoint(this.cachedRectTransform.position);
      // Example: cell height 200, spacing 20 and y 450 give 450 / 220, truncated to row 2.
      int line = (int) ((double) localPosition.y / ((double) this.m_cellSize.y + (double) this.m_spacing.y));
      // Negative rows and an unchanged row are ignored.
      if (line < 0 || line == this.currentLine)
        return;
      bool isScrollingDown = line - this.currentLine > 0;
      // Jumping several rows in one frame repeats the recycling once for each row crossed.
      int crossedLines = Mathf.Abs(line - this.currentLine);
      this.currentLine = line;
      int columnCount = (int) this.m_maxCount.x;
      for (int step = 0; step < crossedLines; ++step)
      {
        if (isScrollingDown)
        {
          // Scrolling down takes the highest row and moves it past lastIndex; LINQ ordering is
          // stable, so cells with equal y keep their list order.
          RectTransform[] rowCells = this.childs.OrderByDescending<RectTransform, float>(item => item.position.y).Take<RectTransform>(columnCount).ToArray<RectTransform>();
          int length = rowCells.Length;
          for (int cell = 0; cell < length; ++cell)
          {
            int itemIndex = this.lastIndex + 1 + cell;
            this.SetPosition(itemIndex, rowCells[cell]);
            this.onChangeItem.Invoke(itemIndex, rowCells[cell]);
          }
          this.firstIndex += length;
          this.lastIndex += length;
        }
        else
        {
          // Scrolling up takes the lowest row, rightmost first, so the rightmost cell gets
          // firstIndex - 1 and the row fills leftward.
          RectTransform[] rowCells = this.childs.OrderBy<RectTransform, float>(item => item.position.y).ThenByDescending<RectTransform, float>(item => item.position.x).Take<RectTransform>(columnCount).ToArray<RectTransform>();
          int length = rowCells.Length;
          for (int cell = 0; cell < length; ++cell)
          {
            int itemIndex = this.firstIndex - 1 - cell;
            this.SetPosition(itemIndex, rowCells[cell]);
            this.onChangeItem.Invoke(itemIndex, rowCells[cell]);
          }
          this.firstIndex -= length;
          this.lastIndex -= length;
        }
      }
    }

    private void SetPosition(int index, RectTransform item)
    {
      // Negative indices leave the cell where it was.
      if (index < 0)
        return;
      // Example: 5 columns, cell (100,150), spacing (10,20) and index 7 give column 2, row 1,
      // position (220, -170).
      float column = index % this.m_maxCount.x;
      int row = Mathf.FloorToInt(index / this.m_maxCount.x);
      item.sizeDelta = this.m_cellSize;
      // Top-left pivot and anchors make positions grow right and downward from the content's
      // top-left corner.
      item.pivot = Vector2.up;
      item.anchorMax = Vector2.up;
      item.anchorMin = Vector2.up;
      float posX = column * (this.m_cellSize.x + this.m_spacing.x);
      float posY = row * -(this.m_cellSize.y + this.m_spacing.y);
      item.anchoredPosition = new Vector2(posX, posY);
    }

    public void ResetObject(int _lineIndex = 0)
    {
      // Returns before Start has created any cell.
      if (this.childs.Count == 0)
        return;
      this.currentLine = _lineIndex;
      // Example: row 3 with 5 columns gives firstIndex 15 and, with 50 cells, lastIndex 64; the
      // cells are reassigned in list order.
      this.firstIndex = _lineIndex * (int) this.m_maxCount.x;
      this.lastIndex = this.firstIndex + this.m_firstInstanceItemCount - 1;
      int childIndex = 0;
      for (int itemIndex = this.firstIndex; itemIndex < this.lastIndex + 1; ++itemIndex)
      {
        this.SetPosition(itemIndex, this.childs[childIndex]);
        this.onChangeItem.Invoke(itemIndex, this.childs[childIndex]);
        ++childIndex;
      }
    }

    /// <summary>
    /// Arguments are the item index and the cell that now shows it.
    /// </summary>
    public class ItemChangeEvent : UnityEvent<int, RectTransform>
    {
    }
  }
}
