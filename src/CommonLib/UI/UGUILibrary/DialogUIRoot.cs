/*
 * Holds the dialog canvas and the shared templates that DialogManager puts into each dialog: fade
 * panel, background panel, touch mask, tween curves and animation times. It also owns an optional
 * back button that runs whatever action is assigned to onClickAction.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using UnityEngine.EventSystems;

namespace CommonLib.UI.UGUILibrary {
public class DialogUIRoot : MonoBehaviour
{

	public Canvas uiAnchor;
	public CanvasGroup fadePanel; // https://unity3d.com/jp/learn/tutorials/modules/beginner/ui/ui-audio-fade
	public Transform dialogMask;
	public CanvasGroup dialogBgPanel;

	public AnimationCurveTweener animationCurveTemplate;

	/// <summary>
	/// ダイアログ表示時にバックキーを押した場合どのように処理するかアクションを設定する。
	/// Androidでダイアログを閉じる場合は外部からonClickActionを設定する。
	/// </summary>
	public UnityEngine.UI.Button backBtn;
	public System.Action<GameObject> onClickAction{
		get;set;
	}

	public Vector3 defaultMaskSize = new Vector3(2048f,2048f,1f);

	private RectTransform rectTansform;

	public UnityEngine.UI.CanvasScaler canvasScaler { get; set; }

	[HideInNormalInspector]
	public float dialogAnimTime_Open = 0.5f;
	[HideInNormalInspector]
	public float dialogAnimTime_Close = 0.3f;

	/// <summary>
	/// Wires the back button to OnClickBackBtn and hides it at start, then caches the RectTransform
	/// that Start reads and the CanvasScaler that callers can read.
	/// </summary>
	void Awake (){
		if(backBtn){
			backBtn.onClick.AddListener(()=>{
				OnClickBackBtn(backBtn.gameObject);
			});
			backBtn.gameObject.SetActive(false);
		}
		rectTansform = this.transform.GetComponent<RectTransform>();
		canvasScaler = this.transform.GetComponent<CanvasScaler>();
	}

	void Start(){
		// Uses the root's size, already in canvas units, so that the fade and background
		// panels fill the screen at any scale factor.
		var edgeSize = new Vector2(rectTansform.GetWidth(), rectTansform.GetHeight());
		fadePanel.GetComponent<RectTransform>().sizeDelta = edgeSize;
		dialogBgPanel.GetComponent<RectTransform>().sizeDelta = edgeSize;
	}

	/// <summary>
	/// Does nothing without an action; otherwise it runs the action and then hides the back button.
	/// </summary>
	public void OnClickBackBtn(GameObject obj){
		if(onClickAction != null){
			onClickAction(obj);
			if(backBtn){
				backBtn.gameObject.SetActive(false);
			}
		}
	}
}
}
