/*
 * Home-screen button for the recommended banner. Init hides the button during a tutorial.
 * Otherwise it sorts the banner data by ascending priority and takes the first home banner flagged
 * is_recommend. It shows that banner's text and an image loaded from its recommend_image_url under
 * "singleassets/". Clicks are forwarded with the stored callback to
 * MenuParts_Banner.OnClickBanner.
 */
namespace Scramble.Game.Home
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Scramble.Lib.Api;
	using Scramble.Game.Master;
	using Norberex.BaseSystem.AB;
	using Scramble.Game.Common;
	using Scramble.Lib.Util;
	using CommonLib.UI.UGUILibrary;

	public class MenuParts_EventButton : MonoBehaviour
	{
		[SerializeField]
		private Image m_bannerImage;
		[SerializeField]
		private Text m_bannerText;

		[SerializeField]
		private Button m_button;

		private bool m_initialized = false;

		private BannerData m_bannerData = null;

		private System.Action<Dictionary<string, object>> m_callback;

		public void Init( System.Action<Dictionary<string, object>> sameSceneCallback )
		{
			// The tutorial check comes before the initialized check, so the button is hidden
			// during a tutorial even after a successful Init.
			if ( TutorialManager.Instance.isTutorialing() ) 
			{
				this.gameObject.SetActive( false );
				return;
			}
			// After one successful Init, later calls return here, so the listener is added once
			// and the first callback is kept.
			if( m_initialized ) return;
			
			var bannerList = ServerDataPool.Instance.GetList( ServerDataPool.eDataType.BannerData );
			// Sorting ascending means the recommended banner with the lowest priority value is
			// chosen.
			bannerList.Sort( ServerDataPool.eSortType.AscendingOrder, "priority" );
			var bannerDatas = bannerList.SearchAll( "display_id", BannerData.eDiplayId.HOME );

			foreach ( var bData in bannerDatas ) 
			{
				BannerData bannerData = bData as BannerData;
				if ( bannerData.is_recommend )
				{
					m_bannerData = bannerData;
					break;
				}
			}

			// m_initialized stays false when no banner is found, so a later Init searches again.
			if ( m_bannerData == null )
			{
				this.gameObject.SetActive( false );
				return;
			}

			m_bannerText.text = m_bannerData.display_text;
			string url = m_bannerData.recommend_image_url;
			m_bannerImage.sprite = AssetManager.Instance.GetAssetSprite( "singleassets/" + url );

			m_callback = sameSceneCallback;
			m_button.onClick.AddListener( OnClick );
			this.gameObject.SetActive( true );
			m_initialized = true;

		}

		private void OnClick()
		{
			MenuParts_Banner.OnClickBanner( m_bannerData, this, m_callback );
		}
	}
}
