/*
 * Builds a scrollable list of sub-quest cluster entries from server data on the first Setup call,
 * then replays an opening animation on every call. The m_parts list is shared state: null means
 * the list is not built yet, and the activation methods do nothing until then. The opening
 * coroutine masks the world, slides the entries in, runs the sub-quest tutorial and waits for it
 * to close, then plays a release animation on newly opened clusters before unmasking.
 */
using Scramble.Game.Master;
using Scramble.Game.World.Common;
using Scramble.Lib.Api;
using Scramble.Lib.UGUI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Scramble.Game.World.SubQuest
{
	public class Menu_SubQuest : MonoBehaviour
	{
		[SerializeField]	UGUIScrollRect		m_scroll		= null;
		[SerializeField]	GameObject			m_listPrefab	= null;
		List<MenuParts_SubQuest>				m_parts			= null;

		/// <summary>
		/// On later calls the list is reused and selectIdCB is ignored, so only the animation
		/// replays.
		/// </summary>
		public	void	Setup( System.Action<int> selectIdCB )
		{
			if( null != m_parts )
			{
				base.StartCoroutine( OpenAnim() );

				return;
			}

			ServerDataPool	spool	= ServerDataPool.Instance;
			SubQuestClusterData[]	datas	= spool.GetList( ServerDataPool.eDataType.SubQuestClusterData ).GetDataAll<SubQuestClusterData>();

			SetList( datas, selectIdCB );
			base.StartCoroutine( OpenAnim() );

			return;
		}

		public	void	SetActiveList( bool isActive )
		{
			if( null == m_parts )
			{
				return;
			}

			for( int i=0; i<m_parts.Count; ++i )
			{
				m_parts[ i ].gameObject.SetActive( isActive );
			}

			return;
		}


		public	void	SetActiveAlertMessage( bool isActive )
		{
			if( null == m_parts )
			{
				return;
			}

			for( int i=0; i<m_parts.Count; ++i )
			{
				m_parts[ i ].alertActive	= isActive;
			}

			return;
		}


			/// <summary>
			/// Each data entry gets its own prefab instance, set up with the shared callback and
			/// added to the scroll view in data order.
			/// </summary>
			void	SetList( SubQuestClusterData[] datas, System.Action<int> selectIdCB )
		{
			m_parts	= new List<MenuParts_SubQuest>();

			for( int i=0; i<datas.Length; ++i )
			{
				GameObject				o	= Instantiate<GameObject>( m_listPrefab );
				MenuParts_SubQuest		p	= o.GetComponent<MenuParts_SubQuest>();

				p.Setup( datas[ i ], selectIdCB );
				m_parts.Add( p );
				m_scroll.Add( o );
			}

			return;
		}

		private	IEnumerator		OpenAnim()
		{
			if( null == m_parts )
			{
				yield break;
			}

			WorldMask.Instance.SetActive(true);

			List<WorldStrageData.NewOpenData>	strageData	= WorldStrageData.GetNewOpenSubQuestCluster();
			// Newly opened clusters whose dispAnim is false get their detail and alert buttons
			// shown during the slide-in.
			if( null != strageData && 0 != strageData.Count )
			{
				foreach( MenuParts_SubQuest part in m_parts )
				{
					foreach( WorldStrageData.NewOpenData strage in strageData )
					{
						if(( part.clusterId == strage.id )&&( false == strage.dispAnim ))
						{
							part.detailBtnActive	= true;
							part.alertBtnActive		= true;
						}
					}
				}
			}

				yield return SlideFlow();

				TutorialManager.Instance.StartFirstTutorial( TutorialManager.eTips.SUB_QUEST, null, null );
				while( TutorialTipsManager.Instance.isOpen == true )
				{
					yield return null;
				}

			if( null != strageData && 0 != strageData.Count )
			{
				foreach( MenuParts_SubQuest part in m_parts )
				{
					foreach( WorldStrageData.NewOpenData strage in strageData )
					{
						if(( part.clusterId == strage.id )&&( false == strage.dispAnim ))
						{
							// Each matching entry adds 0.3 s plus 0.8 s, so two new clusters add
							// 2.2 s.
							yield return new WaitForSeconds(0.3f);
							part.animator.SetTrigger( "Release" );
							yield return new WaitForSeconds(0.8f);

							part.detailBtnActive	= false;
							part.alertBtnActive		= false;

							WorldStrageData.RemoveNewOpenSubQuestCluster( part.clusterId, true, true );	// true：一度だけのため
						}
					}
				}
			}

			WorldMask.Instance.SetActive(false);
		}

		private	IEnumerator		SlideFlow()
		{
			SetActiveList( true );

			// All entries are triggered and then frozen at speed 0. The next loop unfreezes them
			// 0.2 s apart, so with five entries the last one starts after 1.0 s.
			for( int i=0; i<m_parts.Count; ++i )
			{
				Animator	anim	= m_parts[ i ].animator;
				anim.SetTrigger( "NewOpen" );
				anim.speed	= 0.0f;
			}

			for( int i=0; i<m_parts.Count; ++i )
			{
				yield return new WaitForSeconds(0.2f);

				Animator	anim	= m_parts[ i ].animator;
				anim.speed	= 1.0f;
			}
		}

	}
}
