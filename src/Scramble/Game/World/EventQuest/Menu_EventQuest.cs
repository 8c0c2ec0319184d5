/*
 * Builds the scrolling list of event banners from the pooled event cluster data, keeping only
 * clusters not flagged finished, and shows a placeholder object when none remain. Each banner
 * reports its click to OnClickBanner. OnClickBanner rechecks the finished flag and either shows an
 * ended-period dialog that calls the finished callback or forwards the id to the select callback.
 * After the list is built, OpenAnim reveals the banners one after another.
 */
using Scramble.Game.Master;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Scramble.Game.World.EventQuest
{
public class Menu_EventQuest : MonoBehaviour
{
	[SerializeField]
	private UGUIScrollRect m_scroll;

	[SerializeField]
	private GameObject m_listPrefab;

	[SerializeField]
	private GameObject m_noneObj;

	private List<GameObject> m_objs;

	private Action m_finishedCB;

	private Action<int> m_selectIdCB;

	public void Setup(Action<int> selectIdCB, Action finishedCB)
	{
		this.m_selectIdCB = selectIdCB;
		this.m_finishedCB = finishedCB;
		ServerDataPool instance = ServerDataPool.Instance;
		EventQuestClusterData[] clusterDatas = instance.GetList(ServerDataPool.eDataType.EventQuestClusterData).GetDataAll<EventQuestClusterData>();
        var items = from item in clusterDatas
                    where item.is_finished == false
                    select item;
        // ToArray never returns null, so an empty result shows the placeholder and creates an
        // empty list.
        clusterDatas = items.ToArray();
        this.SetList(clusterDatas);
		base.StartCoroutine(this.OpenAnim());
	}

	public void RemoveList()
	{
		// DestroyImmediate removes the old banners at once before a rebuild, and m_objs is reset
		// to null, which OpenAnim checks.
		if (this.m_objs != null)
		{
			for (int i = 0; i < this.m_objs.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(this.m_objs[i]);
			}
		}
		this.m_objs = null;
	}

	private void SetList(EventQuestClusterData[] datas)
	{
		this.RemoveList();
		// The placeholder is shown for a null array or an empty one.
		this.m_noneObj.SetActive(datas == null || datas.Length == 0);
		if (datas == null)
		{
			return;
		}
		this.m_objs = new List<GameObject>();
		for (int i = 0; i < datas.Length; i++)
		{
			GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this.m_listPrefab);
			MenuParts_EventQuest parts = obj.GetComponent<MenuParts_EventQuest>();
			parts.Setup(datas[i], new Action<int>(this.OnClickBanner));
			this.m_objs.Add(obj);
			this.m_scroll.Add(obj);
		}
	}

	private void OnClickBanner(int selectId)
	{
		EventQuestClusterData eventQuestClusterData = EventQuestClusterData.GetWithId(selectId);
		// The finished flag is read again from the pooled record at click time rather than from
		// the data passed at setup.
		if (eventQuestClusterData.is_finished)
		{
			Menu_CommonDialog menu_CommonDialog = Menu_CommonDialog.CreateInstance.Setup_Return("イベント期間が終了しました。", delegate(AbstractDialog obj)
			{
				this.m_finishedCB();
				obj.CloseSelf();
			}, TextAnchor.MiddleCenter, string.Empty) as Menu_CommonDialog;
			menu_CommonDialog.SetTitle("イベント期間終了");
		}
		else if (this.m_selectIdCB != null)
		{
			this.m_selectIdCB(selectId);
		}
	}

	private IEnumerator OpenAnim()
	{
		// Returns before touching the mask when no list was created.
		if (this.m_objs == null)
		{
			yield break;
		}
		WorldMask.Instance.SetActive(true);
		// The first pass triggers NewOpen on every banner but freezes it at speed 0. The second
		// pass unfreezes them 0.2 seconds apart, so the banners open in order.
		for (int i = 0; i < this.m_objs.Count; i++)
		{
			if (this.m_objs == null || this.m_objs[i] == null)
			{
				yield break;
			}
			Animator animator = this.m_objs[i].GetComponent<MenuParts_EventQuest>().animator;
			animator.SetTrigger("NewOpen");
			animator.speed = 0f;
		}
		for (int j = 0; j < this.m_objs.Count; j++)
		{
			yield return new WaitForSeconds(0.2f);
			// Stops early if RemoveList cleared the list or a banner was destroyed during the
			// waits.
			if (this.m_objs == null || this.m_objs[j] == null)
			{
				yield break;
			}
			Animator animator = this.m_objs[j].GetComponent<MenuParts_EventQuest>().animator;
			animator.speed = 1f;
		}
		WorldMask.Instance.SetActive(false);
		yield break;
	}
}
}
