/*
 * Shows the result popup after gifts are received. Setup_OneAfter uses the small layout with one
 * item. Setup_AllAfter formats the received count into its message, picks the small layout for up
 * to 10 items or the scrolling large layout for more, and adds the partial-failure note when
 * asked. Each layout destroys earlier item objects, builds one reward object per gift, wires the
 * close button to Close and plays the open animation, with isOpening set until it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CommonLib.UI.UGUILibrary;

using Norberex.BaseSystem.Sound;

using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Lib.Util;

namespace Scramble.Game.Home.Gift
{
	public class MenuParts_GiftInfo : MonoBehaviour
	{
		/// <summary>
		/// ポップアップのオープン中はこのフラグが立つ
		/// オープン中に次のポップアップをオープンしようとしてもオープンしないように制御する
		/// </summary>
		public bool isOpening {
			get;
			private set;
		}

		#region SerializeFields

		[SerializeField]
		private PopupAnim m_popupAnim;

		[SerializeField]
		private Button m_closeBtn;
		[SerializeField]
		private Button m_receiveBtn;
		
		[SerializeField]
		private GameObject m_frameObj;
		[SerializeField]
		private GameObject m_largeObj;
		[SerializeField]
		private GameObject m_smallObj;
		
		[SerializeField]
		private Transform m_largeAnchor;
		[SerializeField]
		private Transform m_smallAnchor;
		
		[SerializeField]
		private GameObject m_rewardPrefab;
		[SerializeField]
		private GameObject m_rewardCardPrefab;
		
		[SerializeField]
		private ScrollRect m_scrollRect;

		[SerializeField]
		private UnityEngine.UI.Text m_titleText;
		[SerializeField]
		private UnityEngine.UI.Text m_text;
		[SerializeField]
		private UnityEngine.UI.Text m_detailText;
		
		[SerializeField]
		private string m_receiveOneTitleStr = "個別受取";
		[SerializeField]
		private string m_receiveAllTitleStr = "一括受取";
		[SerializeField,Multiline(2)]
		private string m_receveOneAfterStr = "ギフトを受け取りました";
		[SerializeField,Multiline(2)]
		private string m_receiveAllAfterStr = "{0}件のギフトを受取ました";
		
		[SerializeField,Multiline(2)]
		private string m_notReceiveExistStr = "一部のギフトは受け取れませんでした。";

		#endregion SerializeFields

		#region Private Fields

		private List<GameObject> m_objs;

		/// <summary>
		/// Stored by each public setup and handed to the close animation in Close; a later setup
		/// replaces it.
		/// </summary>
		private Action m_callback;

		#endregion Private Fields

		#region Public Methods

		public void Close() {
			m_popupAnim.Close(m_callback);
		}

		public void Setup_OneAfter(TreasureBoxData data, Action callback = null) {
			m_callback = callback;

			string text = m_receveOneAfterStr;
			SetupDefaultPopup(m_receiveOneTitleStr, text,  new TreasureBoxData[] { data });
		}

		public void Setup_AllAfter(TreasureBoxData[] datas, int receiveCount, bool existNotReceived, Action callback = null)
		{
			m_callback = callback;

			// The received count fills {0} in the configured message, e.g. 3 for three gifts.
			string text = String.Format(m_receiveAllAfterStr, receiveCount);
			SwitchPopup(m_receiveAllTitleStr, text, datas);
			// Set after SwitchPopup because both layouts hide the detail text while setting up.
			if(existNotReceived)
			{
				m_detailText.text = this.m_notReceiveExistStr;
				m_detailText.gameObject.SetActive(true);
			}
		}

		#endregion Public Methods

		#region Private Methods

		private void SwitchPopup(string title, string text, TreasureBoxData[] datas, bool changeSoul = false) {
			// 表示するアイテム数で大きなポップアップと小さなポップアップを切り替える
			if (10 < datas.Length) {
				SetupScrollPopup(title, text, datas, changeSoul);
			} else {
				SetupDefaultPopup(title, text, datas, changeSoul: changeSoul);
			}
		}

		// 小ポップアップ起動
		private void SetupDefaultPopup(string title, string text,
		                               TreasureBoxData[] datas = null, Action onCloseCB = null, Action onReceiveCB = null, bool changeSoul = false) {
			RemoveObj();

			m_largeObj.SetActive(false);
			// With no data, the small item area and the frame stay hidden, leaving only the title
			// and text.
			m_smallObj.SetActive(datas != null);
			m_frameObj.SetActive(datas != null);

			m_titleText.text = title;
			m_text.text = text;
			m_detailText.gameObject.SetActive(false);
			
			if (datas != null) SetItems(datas, m_smallAnchor);
			
			if (onCloseCB != null) {
				SetCloseCallback(() => {
					onCloseCB();
					Close();
				});
			} else {
				SetCloseCallback(Close);
			}

			// The receive button shows only when a receive callback is given, through
			// SetReceiveCallback, which activates it.
			m_receiveBtn.gameObject.SetActive(false);
			if (onReceiveCB != null) {
				SetReceiveCallback(() => {
					onReceiveCB();
					Close();
				});
			}

			// サウンド
			var sound = SoundNameList.GetResource(SoundNameList.SE.GIFT_MISSION_RECEIVE);
			// isOpening stays true until the open animation's completion callback runs, which also
			// plays the receive sound.
			isOpening = true;
			m_popupAnim.Open(() => {
				SoundSystem.instance.Play(sound);
				isOpening = false;
			});
		}

		// 大ポップアップ起動
		private void SetupScrollPopup(string title, string text, 
		                              TreasureBoxData[] datas, bool changeSoul = false) {
			RemoveObj();

			m_frameObj.SetActive(true);
			m_largeObj.SetActive(true);
			m_smallObj.SetActive(false);

			m_titleText.text = title;
			m_text.text = text;
			m_detailText.gameObject.SetActive(false);

			if (datas != null) SetItems(datas, m_largeAnchor);

			m_receiveBtn.gameObject.SetActive(false);
			SetCloseCallback(Close);

			// The object is activated before the coroutine starts, because StartCoroutine needs an
			// active object.
			gameObject.SetActive(true);
			StartCoroutine(OpenScrollPopup());
		}

		private IEnumerator OpenScrollPopup() {
			isOpening = true;
			m_popupAnim.Open(() => {
				isOpening = false;
			});
			// Holds the list at its top every frame while the open animation plays, then plays the
			// receive sound once it ends.
			while (isOpening) {
				m_scrollRect.verticalNormalizedPosition = 1f;
				yield return null;
			}
			// サウンド
			var sound = SoundNameList.GetResource(SoundNameList.SE.GIFT_MISSION_RECEIVE);
			SoundSystem.instance.Play(sound);
		}
		
		public void SetCloseCallback(Action onCloseCB = null) {
			m_closeBtn.gameObject.SetActive(true);
			
			// Listeners are replaced rather than added, so repeated setups leave one callback; the
			// button sound is added even when no callback is given.
			m_closeBtn.onClick.RemoveAllListeners();
			if (onCloseCB != null) {
				m_closeBtn.onClick.AddListener(() => {
					onCloseCB();
				});
			}
			
			var sound = SoundNameList.GetResource(m_closeBtn.GetComponent<ButtonSetSe>().GetSE());
			m_closeBtn.onClick.AddListener(()=>{
				SoundSystem.instance.Play(sound);	
			});
		}

		public void SetReceiveCallback(Action onReceiveCB = null) {
			m_receiveBtn.gameObject.SetActive(true);
			
			m_receiveBtn.onClick.RemoveAllListeners();
			if (onReceiveCB != null) {
				m_receiveBtn.onClick.AddListener(() => {
					onReceiveCB();
				});
			}
			
			var sound = SoundNameList.GetResource(m_receiveBtn.GetComponent<ButtonSetSe>().GetSE());
			m_receiveBtn.onClick.AddListener(()=>{
				SoundSystem.instance.Play(sound);	
			});
		}
		
		// アイテム表示
		private void SetItems(TreasureBoxData[] datas, Transform anchor) {
			if(datas == null) return;

			// A fresh list is made each time; RemoveObj must have destroyed the previous objects
			// first, as both layouts do.
			m_objs = new List<GameObject>();
			for (int i = 0; i < datas.Length; ++i) {
				// A nonzero soul in the card overlap result picks the card-style prefab; otherwise
				// the plain reward prefab is used.
				GameObject prefab = (datas[i].card_overlap_result.soul != 0) ? m_rewardCardPrefab : m_rewardPrefab;

				var detailItem = GameObject.Instantiate(prefab);
				var detailItemDetail = detailItem.GetComponent<MenuParts_GiftTrophy_RewardDetailList>();
				detailItemDetail.Setup(datas[i]);

				m_objs.Add(detailItem);
				UGUIUtil.BindTransform(anchor, detailItem.transform);
			}
		}
		
		// 作ったオブジェ破棄
		private void RemoveObj() {
			if (m_objs != null) {
				for (int i = 0; i < m_objs.Count; ++i) {
					// DestroyImmediate removes the old rows at once, before new ones are built in
					// the same frame.
					GameObject.DestroyImmediate(m_objs[i]);
				}
				m_objs = null;
			}
		}

		#endregion Private Methods
	}
}
