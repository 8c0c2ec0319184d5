/*
 * Fills an infinite-scroll list of ranking rows from either individual or guild ranking data,
 * picking the row prefab by the selected show type. InitializeList stores the data array, builds a
 * per-row list of item components whose heights feed UpdateListSize and RecalculateListSize, and
 * then sets up and reloads the view. Reload places each recycled row object and binds it to the
 * data entry at its index. The isInitting flag makes a nested InitializeList call return with no
 * effect, and the individual path can scroll the content so the player's row sits at the top.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CommonLib.UI;
using CommonLib.UI.UGUILibrary;
using Scramble.Game.Master;

/// <summary>
/// ランキングスクロールビュー
/// </summary>
public class RankingScrollView : InfinityScrollView
{
    [SerializeField]
    private GameObject[] m_ItemObjList;

    [SerializeField]
    private bool        m_isPlayerRanking;

    private Menu_Ranking.ShowType m_selectType;

    private List<RankingScrollItem> m_rankingItemList = new List<RankingScrollItem>();

    private RankingIndividualData[] m_individualDataList;

    private RankingGuildData[] m_guildDataList;

    public float PlayerScrollHeight = 0.0f;



    void Awake()
    {
        //地味に取得方法がほかのScrollViewと違うので気をつける  
        scrollRect = this.GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener(OnScrollChange);

        if (setupOnAwake)
        {
            Setup(true);
        }
    }

    /// <summary>
    /// リストを生成
    /// </summary>
    /// <param name="datalist"></param>
    public void InitializeList(RankingIndividualData[] datalist)
    {
        if (isInitting == true)
        {
            return;
        }

        m_selectType = Menu_Ranking.ShowType.Individual;
        
        // The prefab is picked by casting the show type to int, so m_ItemObjList must be ordered
        // to match the ShowType values (Individual, Guild).
        prefab = m_ItemObjList[(int)m_selectType];


        m_individualDataList = datalist;

        isInitting = true;

        if(m_rankingItemList.Count != 0)
        {
            m_rankingItemList.Clear();
        }

        int cnt = 0;
        int playerRowIndex = -1;

        foreach(RankingIndividualData data in datalist)
        {
            // Each pass reads components from the same prefab, so every entry added to
            // m_rankingItemList is the same component and every row gets the prefab's height.
            RectTransform rect = prefab.GetComponent<RectTransform>();

            RankingScrollItem item = prefab.GetComponent<RankingScrollItem>();

            item.itemHeight = (int)rect.GetHeight();

            // CheckPlayer runs on the shared prefab component, so IsPlayer below reflects only the
            // entry just checked.
            item.CheckPlayer(data.user_id);

            m_rankingItemList.Add(item);

            // Only the first row that matches the player is kept.
            if (playerRowIndex == -1)
            {
                if (item.IsPlayer ==true)
                {
                    playerRowIndex = cnt;
                }
            }


            cnt++;
        }

        Setup(datalist.Length);
        InternalReload();

        if(m_isPlayerRanking == true)
        {
            RectTransform rect = prefab.GetComponent<RectTransform>();
            // The offset is row index times the single row height. For example, player at index 3
            // with 120-high rows gives a content y of 360.
            PlayerScrollHeight = (float)playerRowIndex * rect.GetHeight();

            Vector2 pos = new Vector2(0, PlayerScrollHeight);
            scrollRect.content.anchoredPosition = pos;
        }

        // Setup and InternalReload run a second time after the content may have moved, so the
        // visible rows are rebuilt for the new position.
        Setup(datalist.Length);
        InternalReload();

        UpdateListSize();
        isInitting = false;
    }

    public void InitializeList(RankingGuildData[] datalist)
    {
        if (isInitting == true)
        {
            return;
        }

        m_selectType = Menu_Ranking.ShowType.Guild;

        prefab = m_ItemObjList[(int)m_selectType];


        m_guildDataList = datalist;

        isInitting = true;

        if (m_rankingItemList.Count != 0)
        {
            m_rankingItemList.Clear();
        }

        int cnt = 0;

        int playerRowIndex = -1;

        foreach (RankingGuildData data in datalist)
        {
            RectTransform rect = prefab.GetComponent<RectTransform>();

            RankingGuildItem item = prefab.GetComponent<RankingGuildItem>();

            item.itemHeight = (int)rect.GetHeight();

            item.CheckGuild(data.guild_id);

            if (item.IsPlayer == true)
            {
                playerRowIndex = cnt;
            }



            m_rankingItemList.Add(item);
            cnt++;
        }





        Setup(datalist.Length);
        InternalReload();

        Setup(datalist.Length);
        InternalReload();

        UpdateListSize();
        isInitting = false;
    }


    /// <summary>
    /// Indexが変更されたときに呼ばれる(位置も合わせて変える)
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="indexReload"></param>
    protected override void Reload(GameObject obj, int indexReload)
    {
        obj.transform.name = "item_" + indexReload;

        // GetLocaltionWithSkip maps the index to a layout location, and GetLocationAppear then
        // offsets the base position by it.
        int loc = GetLocaltionWithSkip(indexReload);

        Vector3 pos = Vector3.zero;

        // In LocalPosition mode the object's current x and y are kept and z is reset to zero.
        // Other modes start from overrideX and overrideY.
        if (locationType == InfinityScrollView.LocationType.LocalPosition)
        {
            pos.x = obj.transform.localPosition.x;
            pos.y = obj.transform.localPosition.y;
        }
        else
        {
            pos = new Vector2(overrideX, overrideY);
        }

        pos = GetLocationAppear(pos, loc);
        obj.transform.localPosition = pos;


        // m_selectType, set by the last InitializeList, decides which data array indexReload
        // reads. The index must lie inside that array.
        if (m_selectType == Menu_Ranking.ShowType.Individual)
        {
            RankingScrollItem item = obj.GetComponent<RankingScrollItem>();
            item.Reload(this, indexReload);
            item.Init(m_individualDataList[indexReload], indexReload);
        }
        else
        {
            RankingGuildItem item = obj.GetComponent<RankingGuildItem>();
            item.Reload(this, indexReload);
            item.Init(m_guildDataList[indexReload], indexReload);
        }


    }

    /// <summary>
    /// リストサイズ更新
    /// </summary>
    public override void UpdateListSize()
    {
        float size = 0.0f;


        size += listHeaderSize;

        // itemSizeDataList is written by index, not appended, so it must already hold at least as
        // many entries as m_rankingItemList.
        for (int i = 0; i < m_rankingItemList.Count; i++)
        {
            itemSizeDataList[i] = (float)m_rankingItemList[i].itemHeight;
            size += m_rankingItemList[i].itemHeight;
        }

        size += listFooterSize;

        // Header 20, ten rows of 100 and footer 0 give 1020. Setup and a forced scroll update run
        // only when this total differs from the stored size.
        if ((scrollListSize != size))
        {
            scrollListSize = size;
            Setup(false);
            OnScrollChange(Vector2.zero, true);
        }
    }

    public override void RecalculateListSize()
    {
        //itemSizeを作り直すと要素数が違うために動きが怪しくなる

        scrollListSize = 0.0f;

        // Unlike UpdateListSize, the size list is rebuilt from empty with Add, so it ends with
        // exactly one entry per row.
        itemSizeDataList = new List<float>();

        scrollListSize += listHeaderSize;

        for (int i = 0; i < m_rankingItemList.Count; i++)
        {
            float height = m_rankingItemList[i].itemHeight;
            itemSizeDataList.Add(height);
            scrollListSize += height;
        }

        scrollListSize += listFooterSize;
    }

    /// <summary>
    /// リストを空にする
    /// </summary>
    public void Clear()
    {
        //アイテム削除
        if (listItem != null)
        {
            // Every non-null pooled row object is destroyed before the pool is emptied, and
            // arrayCurrent is then dropped.
            for (int i = 0; i < listItem.Count; i++)
            {
                if (listItem[i] != null)
                {
                    GameObject.Destroy(listItem[i]);
                }
            }
            listItem.Clear();
        }

        arrayCurrent = null;
    }
}
