/*
 * Keeps one scene-wide instance that opens a card's detail status view, built either from master
 * data or from the user's own card, while scrolling on the event and premium banners is switched
 * off.
 */
using Norberex.BaseSystem.Scene;
using Scramble.Game.Common;
using Scramble.Game.Gacha.Top;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using Scramble.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Game.Gacha.Popup
{
	public class GachaServantDetailPopup : MonoBehaviour
	{
		[SerializeField]
		private ShareParts_ServantDetailStatusInstance m_servantDetailStatus;

		[SerializeField] GachaCategoryBanner m_eventBanner = null;
		[SerializeField] GachaCategoryBanner m_premiumBanner = null;

		private static GachaServantDetailPopup m_instance;

		public static GachaServantDetailPopup Instance => m_instance;

		private void Awake()
		{
			// A second instance reports the error and leaves the first one registered.
			if (m_instance != null)
			{
				SingletonError.MultipleError(this);
				return;
			}
			m_instance = this;
		}

		private void OnDestroy()
		{
			// Only the registered instance clears the static reference, so destroying a duplicate
			// does not unset it.
			if (m_instance == this)
			{
				m_instance = null;
			}
		}

		public void Setup(int cardID, bool isMaster = true)
		{
			// Banner scrolling is disabled before the detail opens; the callback passed to
			// OpenCardDetail sets it again from isMaster.
			SetEnableBannerScroll(false);
			if (isMaster)
			{
				var data = CardMasterData.GetMaster(cardID);
				m_servantDetailStatus.OpenCardDetail(data, () => SetEnableBannerScroll(isMaster));
			}
			else
			{
				var data = UserCardData.GetWithCardId(cardID);
				m_servantDetailStatus.OpenCardDetail(data, () => SetEnableBannerScroll(isMaster));
			}
		}

		private void SetEnableBannerScroll(bool isEnable)
		{
			m_eventBanner.SetEnableScroll(isEnable);
			m_premiumBanner.SetEnableScroll(isEnable);
		}
	}
}
