/*
 * Shared base for the icon and title pickers. Setup records the current ID and the close callback
 * and destroys the nodes of any previous setup; a subclass then builds new node lists with
 * GenerateList. The close button, wired in Start, reports the selected ID through the callback.
 * Reload toggles a designated object off and back on over two frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IconTitleSettingBase : MonoBehaviour
{
	[SerializeField]
	private GameObject m_TemplateObject;

	protected List<GameObject > m_PossessionNodeList;
	protected List<GameObject > m_NoPossessionNodeList;

	[SerializeField]
	private Transform m_tPossessionRoot;
	[SerializeField]
	private Transform m_tNoPossessionRoot;
	[SerializeField]
	private Transform m_tNoPossessionLabelRoot;

	[SerializeField]
	private Button m_CloseButton;

	/// <summary>
	/// 画面更新するかしないかを制御するオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_ReloadObject;

	// 選択中ID
	protected int m_SelectedID;
	// ダイアログ終了時に呼ばれるコールバック関数
	private Action<int> m_CloseCallBack;

	public Button CloseButton{ get { return m_CloseButton; } }

	void Start()
	{
		this.m_CloseButton.onClick.AddListener(this.Close);
	}

	public virtual void Setup(int nowSelectedID ,Action<int> closeCallBack)
	{
		this.m_SelectedID = nowSelectedID;
		this.m_CloseCallBack = closeCallBack;
		// Both lists are null on the first Setup, and DestroyList skips null. Destroy takes effect
		// only at the end of the frame, so old nodes still exist during this frame.
		this.DestroyList(this.m_PossessionNodeList);
		this.DestroyList(this.m_NoPossessionNodeList);
	}

	protected virtual List<GameObject> GenerateList( int num ,bool isPossession ) {
		var gameObjectList = new List<GameObject>();
		for( var i = 0; i < num; i ++ ) {
			var addObject = GameObject.Instantiate(this.m_TemplateObject);
			addObject.transform.SetParent(isPossession ? this.m_tPossessionRoot : this.m_tNoPossessionRoot);
			addObject.transform.localPosition = Vector3.zero;
			addObject.transform.localScale = Vector3.one;
			// D2 pads to at least two digits: index 3 gives "Node:03" and index 120 gives
			// "Node:120".
			addObject.name = string.Format("Node:{0:D2}", i);
			gameObjectList.Add(addObject);
		}

		return gameObjectList;
	}

	protected virtual void Close()
	{
		if (this.m_CloseCallBack != null)
		{
			this.m_CloseCallBack(this.m_SelectedID);
		}
	}

	protected void DestroyList(List<GameObject> list)
	{
		if (list != null)
		{
			foreach (var gameObject in list)
			{
				GameObject.Destroy(gameObject);
			}
		}
	}

	internal void Reload()
	{
		this.StartCoroutine(this.ReloadObjectTrue());
	}

	private System.Collections.IEnumerator ReloadObjectTrue()
	{
		yield return null;
		// Turning the object off and on again makes its components run OnDisable and OnEnable,
		// which refreshes what they show.
		this.m_ReloadObject.gameObject.SetActive(false);
		yield return null;
		this.m_ReloadObject.gameObject.SetActive(true);
		yield break;
	}
}
