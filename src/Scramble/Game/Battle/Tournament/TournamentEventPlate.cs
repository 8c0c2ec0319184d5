/*
 * Builds the event battle section by creating one TournamentEventBannerNode for each battle, in
 * the order received. It hides itself when there is nothing to show.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Norberex.BaseSystem.AB;

using Scramble.Game;
using Scramble.Game.Battle;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;

namespace Scramble.Game.Battle.Tournament {
	public class TournamentEventPlate : MonoBehaviour {
		[SerializeField] private RectTransform	m_bannerRootObject;
		[SerializeField] private GameObject		m_bannerPrefab;

		private List<TournamentEventBannerNode> m_banners;

		public void Setup(EventBattleData[] battleData, System.Action<EventBattleData> onClick) {
			// With no events the whole section is hidden, and no banners are created.
			if(battleData == null || battleData.Length == 0) {
				this.gameObject.SetActive(false);
				return;
			}

			m_banners = new List<TournamentEventBannerNode>();
			// 取得した順番にそってバナーを並べる
			foreach(var banner in battleData) {
				var go = GameObject.Instantiate(m_bannerPrefab, m_bannerRootObject);
				var bannerNode = go.GetComponent<TournamentEventBannerNode>();
				bannerNode.Setup(banner, onClick);
				m_banners.Add(bannerNode);
			}

			// Setup後にレイアウトの調整
			var rectTransform = this.gameObject.GetComponent<RectTransform>();
			// The rebuild runs after all banners exist so the plate's size includes them.
			LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
		}

		/// <summary>
		/// Opens the event battle detail page in the web view with no extra id appended.
		/// </summary>
		public void OnClickEventBattleHelp() {
			WebViewWindow.Instance.Setup();
			StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.EventBattleDetail));
		}
	}
}
