/*
 * Shows replay lists in a scroll view: either the player's own replays, or the pickup replays of
 * one arena at a time, with buttons that cycle arenas and a row of banner switch markers.
 * InitArenaData stores the pickup list, picks a starting arena, builds the switches and calls
 * ChangeArena, which fills itemList and the header. The buttons go through UpdateArena and the
 * MoveScroll coroutine, which clear and rebuild the list for the new arena. m_selectArenaRank is a
 * 1-based position, while ChangeArena and the switches take a 0-based list index.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game.Master;
using Scramble.Game.Common;
using Scramble.Lib.Api;
using Scramble.Lib.Device;
using Scramble.Lib.Util;
using CommonLib.UI.UGUILibrary;

/// <summary>
/// リプレイ画面一覧
/// </summary>
// ReSharper disable once ClassNeverInstantiated.Global : Editorで使用するのでResharperを無視
public class ReplayScrollView : DynamicScrollView
{
	/// <summary> scrollのオブジェクト </summary>
	[SerializeField] private GameObject m_scrollObj;

	/// <summary> 表示中のアリーナ名テキスト </summary>
	[SerializeField] private Text m_nowArenaText;

	/// <summary> アリーナ切り替えボタン </summary>
	[SerializeField] private Button m_nextArenaButton;

	/// <summary> アリーナ切り替えボタン </summary>
	[SerializeField] private Button m_prevArenaButton;

	/// <summary> バナー画像 </summary>
	[SerializeField] private ScrambleImage m_bannerImage;

	/// <summary> アリーナアイコン </summary>
	[SerializeField] private ArenaIcon m_arenaIcon;

	/// <summary> バナー画像切り替え親 </summary>
	[SerializeField] private Transform m_switchRoot;

	/// <summary> バナー画像を切り替えるためのPrefab </summary>
	[SerializeField] private GameObject m_switchPrefab;

	/// <summary> アリーナランキングの情報リスト </summary>
	private ArenaRankData[] m_arenaRankDataList;

	/// <summary> アリーナランキングのピックアップリプレイの情報リスト </summary>
	private PickupReplayData[] m_pickupReplayDataList;

	/// <summary> バナー画像の切り替えリスト </summary>
	private List<MenuParts_BannerSwitch> m_switchList = new List<MenuParts_BannerSwitch>();

	/// <summary> ユーザー情報 </summary>
	private UserData m_userData;

	/// <summary> 表示切替最中フラグ </summary>
	private bool m_isChangeArena;

	/// <summary> 特徴数 </summary>
	private const int m_FeatureNumber = 0;

	/// <summary> アリーナ名の初期化座標 </summary>
	private Vector2 m_ArenaNamePos = Vector2.zero;

	/// <summary> 選択中のアリーナランク </summary>
	private int m_selectArenaRank = -1;

	/// <summary> リプレイ無しオブジェクト </summary>
	[SerializeField]
	private GameObject m_NotReplayObj;

	/// <summary>
	/// 表示するアリーナを切り替える
	/// </summary>
	/// <param name="selectArena"></param>
	public void ChangeArena(int selectArena)
	{
		var preArena = selectArena;

		bool bNotReplayObj = false;
		// selectArena is a 0-based index into m_pickupReplayDataList. An arena with no replays
		// shows the placeholder object instead of the scroll.
		bNotReplayObj = m_pickupReplayDataList[preArena].replays.Length == 0;

		m_NotReplayObj.SetActive(bNotReplayObj);
		m_scrollObj.SetActive(!bNotReplayObj);

		// Items are appended without clearing, so callers must run ClearOldElements and assign a
		// fresh itemList first, as InitArenaData and MoveScroll do.
		for (var i = 0; i < m_pickupReplayDataList[preArena].replays.Length; i++)
		{
			// Item names combine the 1-based arena and replay positions; index 1 with its third
			// replay gives "2-3".
			var item = InitializeNewItem("" + (preArena + 1) + "-" + (i + 1));
			var replayScrollItem = item.GetComponent<ReplayPickUpScrollItem>();

			if (replayScrollItem != null)
			{
				replayScrollItem.Init(m_pickupReplayDataList[preArena].replays[i],
					m_pickupReplayDataList[preArena].arena_rank);
			}

			// Added even when the item lacks ReplayPickUpScrollItem, unlike InitializeList.
			itemList.Add(item);
		}

		RefreshListAndContenHeight();

		scrollRect.vertical = isVertical;
		scrollRect.horizontal = !isVertical;

		m_nowArenaText.text = m_pickupReplayDataList[preArena].title;
		m_arenaIcon.Setup(m_pickupReplayDataList[preArena].arena_rank, false);

		// ランキング上位の場合はバナー画像表示、アリーナアイコンを非表示
		m_bannerImage.gameObject.SetActive(m_pickupReplayDataList[preArena].arena_rank == 0);
		m_arenaIcon.gameObject.SetActive(m_pickupReplayDataList[preArena].arena_rank != 0);

		if (m_pickupReplayDataList[preArena].arena_rank == 0)
		{
			// Rank 0 keeps the saved y but moves the name to x 0, since the icon is hidden.
			// m_ArenaNamePos must already hold the position captured in InitArenaData.
			m_nowArenaText.transform.localPosition = new Vector2(0, m_ArenaNamePos.y);
			if(!String.IsNullOrEmpty(m_pickupReplayDataList[preArena].banner_image_url))
			{
				m_bannerImage.sprite =
					AssetManager.Instance.GetAsset("singleassets/" + m_pickupReplayDataList[preArena].banner_image_url,
							typeof (Sprite)) as
						Sprite;
			}
			else
			{
				// Rank 0 without a banner URL shows neither banner nor icon.
				m_bannerImage.gameObject.SetActive(false);
			}
		}
		else
		{
			m_nowArenaText.transform.localPosition = m_ArenaNamePos;
		}
	}

	/// <summary>
	/// 自分のリプレイ一覧を初期化する
	/// </summary>
	/// <param name="replayDataList"></param>
	public void InitializeList(UserReplayData[] replayDataList)
	{
		bool bNotReplayObj = false;
		bNotReplayObj = replayDataList.Length == 0;

		m_NotReplayObj.SetActive(bNotReplayObj);
		m_scrollObj.SetActive(!bNotReplayObj);

		m_userData = UserData.GetData();
		// Old items are cleared before building, so repeated calls replace the list rather than
		// extending it.
		ClearOldElements();
		
		itemList = new List<ScrollItem>();
		scrollItemRef.gameObject.SetActive(false);

		Menu_NowLoading.Instance.Setup_Connecting();
		DeviceManager.LoadReplayViewData();

		for (var i = 0; i < replayDataList.Length; i++)
		{
			// Items are named "1", "2" and so on, in array order.
			var item = InitializeNewItem("" + (i + 1));
			var replayScrollItem = item.GetComponent<ReplayScrollItem>();

			if (replayScrollItem != null)
			{
				replayScrollItem.Init(replayDataList[i]);

				// Only items carrying ReplayScrollItem are kept, so they alone are laid out and
				// counted for the content height.
				itemList.Add(item);
			}
		}

		Menu_NowLoading.Instance.Deactive_Connecting(true);

		RefreshListAndContenHeight();

		scrollRect.vertical = isVertical;
		scrollRect.horizontal = !isVertical;
	}

	/// <summary>
	/// アリーナランキングのリジストリを初期化する
	/// </summary>
	public void InitArenaData(PickupReplayData[] replayList)
	{
		m_pickupReplayDataList = replayList;
		var data = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ArenaRankData);

		// The rank data is stored in reverse of the pool's order.
		m_arenaRankDataList =
		data.GetDataAll<ArenaRankData>()
			.Reverse()
			.ToArray();

		// アリーナ切り替えを切り替えるボタンの初期化
		m_nextArenaButton.onClick.AddListener(() =>
		{
			// Next steps the rank down and previous steps it up. UpdateArena wraps both ends.
			UpdateArena(-1);
		});
		m_prevArenaButton.onClick.AddListener(() =>
		{
			UpdateArena(1);
		});

		int selectArena = 0;
		DeviceManager.LoadReplayViewData();
		// プレイヤーの所属アリーナと表示するアリーナが異なる場合は
		// 選択アリーナランクを更新
		if (DeviceManager.replayViewData.m_selectArenaRank != -1)
		{
			// A saved rank overrides the player's own arena for one opening only. It is reset here
			// and saved at the end, so the next opening falls back to the user's rank.
			selectArena = DeviceManager.replayViewData.m_selectArenaRank;
			// 一度だけ使用するためリセット
			DeviceManager.replayViewData.m_selectArenaRank = -1;
		}
		else
		{
			m_userData = UserData.GetData();
			selectArena = m_userData.arena_rank;
		}
		DeviceManager.SaveReplayViewData();

		ClearOldElements();
		
		itemList = new List<ScrollItem>();

		foreach (var result in m_pickupReplayDataList)
		{
			// Takes the first matching entry, or the first entry when the rank is 0. ChangeArena
			// later sets the title again from the chosen index.
			if (selectArena == result.arena_rank || selectArena == 0)
			{
				m_nowArenaText.text = result.title;
				m_arenaIcon.Setup(result.arena_rank, false);
				break;
			}
		}

		m_selectArenaRank = selectArena;

		// バナー画像切り替えを初期化
		InitBannerSwitch(m_selectArenaRank);
		// Captured before ChangeArena moves the text, so the original position can be restored
		// when switching back from a rank 0 arena.
		m_ArenaNamePos = m_nowArenaText.transform.localPosition;

		if (selectArena == 0)
		{
			// Converts the rank to a list index. With 5 entries, rank 0 maps to index 4 and rank 3
			// maps to index 2.
			selectArena = m_pickupReplayDataList.Length - 1;
		}
		else
		{
			--selectArena;
		}
		ChangeArena(selectArena);
	}

	/// <summary>
	/// バナーの切り替えを初期化する
	/// </summary>
	/// <param name="selectArena"></param>
	private void InitBannerSwitch(int selectArena)
	{
		// Uses the same rank-to-index mapping as InitArenaData, so the highlighted switch matches
		// the arena shown.
		if (selectArena == 0)
		{
			selectArena = m_pickupReplayDataList.Length - 1;
		}
		else
		{
			--selectArena;
		}
		// The template is deactivated, so it and the clones made from it start inactive.
		m_switchPrefab.SetActive(false);
		foreach (var element in m_switchList)
		{
			element.Hidden();
		}
		// プレハブを起動させる
		for (int i = 0; i < m_pickupReplayDataList.Length; i++)
		{
			// Existing switches are reused and new ones are only added, so the count never drops
			// below its highest value.
			if (m_switchList.Count <= i)
			{
				var obj = Instantiate(m_switchPrefab);
				UGUIUtil.BindTransform(m_switchRoot, obj.transform);
				m_switchList.Add(obj.GetComponent<MenuParts_BannerSwitch>());
			}
		}
		SetBannerSwitch(selectArena);
	}

	/// <summary>
	/// 選択中のバナー切り替え表示を更新する
	/// </summary>
	/// <param name="bannerIdx"></param>
	public void SetBannerSwitch(int bannerIdx)
	{
		for (int i = 0; i < m_switchList.Count; i++)
		{
			// An index outside the list leaves every switch off.
			var isActive = bannerIdx == i ? true : false;
			m_switchList[i].SetSwitch(isActive);
		}
	}

	/// <summary>
	/// リプレイを自身のアリーナと別のアリーナに切り替える
	/// </summary>
	private void UpdateArena(int count)
	{
		// Extra presses are ignored until MoveScroll clears the flag, so lists are never rebuilt
		// twice at once.
		if (m_isChangeArena)
		{
			return;
		}
		Menu_NowLoading.Instance.Setup_Connecting();
		m_isChangeArena = true;

		m_selectArenaRank += count;
		// Wraps within 1 to Length. With 5 arenas, rank 1 minus 1 gives 5, and rank 5 plus 1 gives
		// 1.
		if (m_selectArenaRank < 1)
		{
			m_selectArenaRank = m_pickupReplayDataList.Length;
		}
		else if (m_selectArenaRank > m_pickupReplayDataList.Length)
		{
			m_selectArenaRank = 1;
		}

		// The 1-based rank becomes the 0-based index that ChangeArena and SetBannerSwitch expect.
		StartCoroutine(MoveScroll(m_selectArenaRank - 1));
	}

	/// <summary>
	/// スクロールを移動させる
	/// </summary>
	/// <param name="selectArena"></param>
	/// <returns></returns>
	private IEnumerator MoveScroll(int selectArena)
	{
		SetBannerSwitch(selectArena);
		ClearOldElements();
		
		itemList = new List<ScrollItem>();
		ChangeArena(selectArena);
		// Animates the scroll to the top (normalized 1) over 0.2 seconds before the guard flag and
		// loading display are released.
		yield return MoveTowardsTarget(0.2f, scrollRect.verticalNormalizedPosition, 1);
		m_isChangeArena = false;

		Menu_NowLoading.Instance.Deactive(true);
	}

	/// <summary>
	/// アイテムサイズとリストにあるアイテムの数をもとにスクロールコンテンツの高さを調整します。
	/// </summary>
	protected override void RefreshListAndContenHeight()
	{
		var preItemPos = 0f;

		if (isVertical)
		{
			// Vertical layout runs downward in negative y. Each item's top edge is its running
			// position, and the gap follows it.
			preItemPos = -itemInterval.y;
		}
		else
		{
			preItemPos = itemInterval.x;
		}

		for (int i = 0; i < itemList.Count; i++)
		{
			var item = itemList[i];

			SetItemPosition(i, preItemPos, isVertical);

			if (isVertical)
			{
				// 縦方向のスクロール
				preItemPos -= (item.itemSize.y + itemInterval.y);
			}
			else
			{
				// 横方向のスクロール
				preItemPos += (item.itemSize.x + itemInterval.x);
			}

			item.UpdateView(null);
		}

		if (isVertical)
		{
			// The running position ends at the list's far edge, including one trailing gap. With a
			// gap of 10 and two items 100 tall, it goes -10, -120, -230, giving a height of 230.
			scrollContent.sizeDelta = new Vector2(0, Mathf.Abs(preItemPos));
		}
		else
		{
			scrollContent.sizeDelta = new Vector2(Mathf.Abs(preItemPos), 0);
		}
	}

	/// <summary>
	/// 該当のアイテムセルの位置を設定します
	/// </summary>
	/// <param name="itemIndex"></param>
	/// <param name="preItemPos"></param>
	/// <param name="isVertical"></param>
	protected override void SetItemPosition(int itemIndex, float preItemPos, bool isVertical = true)
	{
		if (itemList != null && itemList.Count > itemIndex)
		{
			ScrollItem cellItem = itemList[itemIndex];

			Vector2 offset = cellItem.itemOffset;

			if (isVertical)
			{
				// Centers the cell below its top edge. A position of -10 with height 100 gives y
				// -60, plus the item's own offset.
				cellItem.rectTransform.anchoredPosition3D = new Vector3(0, preItemPos - (cellItem.itemSize.y / 2) + offset.y, 0);
			}
			else
			{
				cellItem.rectTransform.anchoredPosition3D = new Vector3(preItemPos + (cellItem.itemSize.x / 2) + offset.x, 0, 0);
			}
		}
	}
}
