/*
 * A scrolling grid of guild emblem icons that is built once on request and opened or closed with a
 * scale animation. Awake turns scrolling off, sets the scrollbar to the top and wires every close
 * button to OnCloseListView; Start turns scrolling back on. Init creates one icon per emblem from
 * GuildBase and attaches the optional click callback. ShowCR eases the content scale in or out
 * over showTime and uses isPlayingAnimation to stop overlapping runs. When hiding it saves the
 * grid's vertical position, and when showing it restores that position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Scramble.Lib.Api;
using Scramble.Game.Master;

public class GuildIconSelectListView : MonoBehaviour
{
    public bool isInitFinish { get; private set; }
    public int defaultListCount = 85;
    public int colmnCount = 5;

    public List<Sprite> iconSpriteListRef;
    public GridLayoutGroup gridLayout_iconList;
    public ListItemGuildIconSelect iconPrefabRef;

	public RectTransform contentsRectTrans;

    public Button[] closeListViewButtons;

	public float showTime = 0.5f;
    public ScrollRect scrollRect;

    public List<ListItemGuildIconSelect> iconList;

    public bool isPlayingAnimation { get; private set; }
    /// <summary>
    /// Holds the grid's anchored y captured when the list hides. ShowCR writes it back once a show
    /// animation ends.
    /// </summary>
    public float lashScrollPos;


    void Awake()
    {
        scrollRect.enabled = false;
        scrollRect.verticalScrollbar.value = 1;
        lashScrollPos = 0;

        for (int i = 0; i < closeListViewButtons.Length; i++)
        {
            if (closeListViewButtons[i] != null) {
                closeListViewButtons[i].onClick.AddListener(() =>
                {
                    OnCloseListView();
                });
            }

        }
    }
	
    private void Start()
    {
        scrollRect.enabled = true;
    }
    void Update()
    {
    }

    [ContextMenu("Init List")]
    public void Init()
    {
        Init(null);
    }
    /// <summary>
    /// 初期化は意図的な呼び出しまで実行されません。
    /// 初期化は一度だけ行われます
    /// </summary>
    public void Init(Action<ListItemGuildIconSelect> onClickIconEvent = null)
    {
        // Later calls return at once, even with a different callback, so the first call's callback
        // stays attached.
        if (isInitFinish)return;

        iconList = new List<ListItemGuildIconSelect>();

        GuildEmblemData[] emblemList = GuildBase.GetGuildEmblemDatas();
        if (emblemList != null && emblemList.Length > 0)
        {
            for (int i = 0; i < emblemList.Length; i++)
            {
                int emblemid = emblemList[i].id;

                // The icon is a new local in each iteration, so each click listener passes its own
                // icon to the callback.
                ListItemGuildIconSelect icon = GameObject.Instantiate(iconPrefabRef);
                icon.transform.SetParent(gridLayout_iconList.transform);
                icon.transform.localScale = Vector3.one;
                icon.transform.localRotation = Quaternion.identity;
                icon.transform.localPosition = Vector3.zero;
                icon.Init(emblemid, iconSpriteListRef);
                if (onClickIconEvent != null)
                {
                    icon.button.onClick.AddListener(() =>
                    {
                        onClickIconEvent(icon);
                    });
                }
                iconList.Add(icon);
            }
        }

        isInitFinish = true;
    }

	public IEnumerator ShowCR(bool isShow)
	{
        // A request made while an animation runs is dropped, not queued.
        if (isPlayingAnimation) { yield break; }

        // A show starts from zero height and a hide from full size. The first loop frame then sets
        // both axes.
        contentsRectTrans.localScale = new Vector3(1, isShow ? 0 : 1, 1);

        if (!isShow)
        {
            gridLayout_iconList.enabled = false;
            // The position is read before scrolling is disabled, so a later show can return the
            // list to where it was.
            lashScrollPos = gridLayout_iconList.GetComponent<RectTransform>().anchoredPosition.y;
            scrollRect.enabled = false;
        }
        else
        {
            gridLayout_iconList.enabled = true;
        }

        // 演出開始
        isPlayingAnimation = true;
        
        float eclipseTime = 0;
		while(true)
		{	
			eclipseTime += Time.deltaTime;
            // rate = sin(progress × π/2). Example: with showTime 0.5 and 0.25 s elapsed, rate ≈
            // 0.707, so a show is at 0.707 scale and a hide at 0.293. The clamp holds rate at 1
            // after showTime, so the last frame lands exactly on 1 or 0.
            float rate = Mathf.Sin((Mathf.Clamp01(eclipseTime / showTime) * Mathf.PI) * 0.5f);
            float size = isShow ? rate : 1 - rate;

            contentsRectTrans.localScale = new Vector3(size,size,1);
		
			// The loop ends on the frame after showTime is passed, and that frame's scale is
			// already the end value.
			if( eclipseTime > showTime ){
				break;
			}
			yield return null;
		}

        isPlayingAnimation = false;

        if (isShow)
        {
            gridLayout_iconList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, lashScrollPos);
            scrollRect.enabled = true;
        }
        else
        {
            // The grid layout stays disabled after a hide, and the next show re-enables it.
            gridLayout_iconList.enabled = false;
        }
	}

    [ContextMenu("Sort iconSpriteListRef")]
    public void Sort()
    {
        // Sprites are ordered by name with string.CompareTo, which is culture-sensitive.
        iconSpriteListRef.Sort((a, b) =>
        {
            return a.name.CompareTo(b.name);
        });
    }

    public void OnCloseListView()
    {
        StartCoroutine(ShowCR(false));
    }
}
