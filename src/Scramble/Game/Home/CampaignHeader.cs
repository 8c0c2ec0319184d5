/*
 * Rotates the campaign banners in the home header. Setup loads every CampaignData record, hides
 * the header when there are none, and shows the first. With two or more records it starts
 * CampaignScroll, an endless loop that waits m_dispTime seconds and creates the next banner at
 * m_scrollStartPos. Both banners then slide over m_scrollTime seconds before the old one is
 * destroyed.
 */
namespace Scramble.Game.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Scramble.Game.Master;
	using Scramble.Lib.Util;

	public class CampaignHeader : MonoBehaviour
	{
		[SerializeField]
		[Header("表示してる時間")]
		private float m_dispTime;
		[SerializeField]
		[Header("スクロールの時間")]
		private float m_scrollTime;

		[SerializeField]
		[Header("スクロールするときの最初の座標")]
		private float m_scrollStartPos;

		[SerializeField]
		private Transform m_partsAnchor;
		[SerializeField]
		private GameObject m_campaignParts;

		private int m_nowDataIndex = 0;
		private CampaignData[] m_campaignDatas;

		private CampaignParts m_nowDispParts;

		public void Setup()
		{
			m_campaignDatas = CampaignData.GetDataAll();

			if( m_campaignDatas == null || m_campaignDatas.Length == 0 )
			{
				gameObject.SetActive( false );
				return;
			}
			else
			{
				gameObject.SetActive( true );
			}

			CampaignParts parts = CreateParts( m_campaignDatas[0] );
			m_nowDataIndex = 0;
			m_nowDispParts = parts;

			// A single campaign stays in place, and no scroll coroutine runs.
			if( m_campaignDatas.Length != 1 )
				StartCoroutine( CampaignScroll() );
		}

		private IEnumerator CampaignScroll()
		{
			while( true )
			{
				float progressTime = 0f;
				while( progressTime < m_dispTime )
				{
					progressTime += Time.deltaTime;
					yield return null;
				}

				m_nowDataIndex++;
				// The index wraps to the start after the last entry: with 3 campaigns it goes from
				// 2 to 3 and is reset to 0.
				if( m_campaignDatas.Length == m_nowDataIndex )
				{
					m_nowDataIndex = 0;
				}

				//現在の物削除準備
				var oldParts = m_nowDispParts;

				//次の物生成
				m_nowDispParts = CreateParts( m_campaignDatas[m_nowDataIndex] );
				m_nowDispParts.posX = m_scrollStartPos;

				var t = 0f;
				while( t < 1f )
				{
					// t can pass 1 on the last frame, but Mathf.Lerp clamps it, so the banners end
					// exactly at -m_scrollStartPos and 0.
					t += Time.deltaTime / m_scrollTime;

					// The outgoing banner moves from 0 to the mirrored start offset, so both
					// banners travel in the same direction at the same speed.
					oldParts.posX = Mathf.Lerp( 0f, -m_scrollStartPos, t );
					m_nowDispParts.posX = Mathf.Lerp( m_scrollStartPos, 0f, t );

					yield return null;
				}

				DestroyImmediate( oldParts.gameObject );
			}
		}

		private CampaignParts CreateParts( CampaignData data )
		{
			GameObject obj = Instantiate( m_campaignParts ) as GameObject;
			CampaignParts parts = obj.GetComponent<CampaignParts>();
			parts.Setup( data );
			UGUIUtil.BindTransform(m_partsAnchor, obj.transform);

			return parts;
		}
	}
}
