/*
 * Drives the arena ladder screen. The first Setup runs FirstOpenFlow, which fetches friend data
 * and builds one MenuParts_ArenaView per ArenaRankData record, in reversed order. It then scrolls
 * to the user's rank, turns on the row effects, hides the loading screen and starts the arena
 * tutorial. Later Setup calls reuse the built rows, only reloading friends and resetting the
 * scroll. Row buttons open the rate or season reward popup, but only while neither popup is
 * active. The canvas group's alpha keeps the screen invisible while it is built.
 */
namespace Scramble.Game.Home.ArenaView
{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using System.Collections;
	using System.Linq;
	using Scramble.Game.Master;
	using Scramble.Game.Home;
	using Scramble.Lib.Api;
	using Scramble.Lib.Util;
	using Scramble.Lib.UGUI;
	using Scramble.Game.World;

	public class Menu_ArenaView : MonoBehaviour
	{

		[SerializeField]
		private Text m_seasonRemainingTimeText;

		[SerializeField]
		private Transform m_anchor;
		[SerializeField]
		private GameObject m_arenaContainer;
		[SerializeField]
		private UGUIScrollRect m_scrollRect;
		[SerializeField]
		private MenuParts_ArenaViewRateReward m_ratePopup;
		[SerializeField]
		private MenuParts_ArenaViewSeasonReward m_seasonPopup;
		[SerializeField]
		private Button m_backButton;

		/// <summary>
		/// Stored by Setup and used both by the back button listener and by OnClickBackKey.
		/// </summary>
		private System.Action m_onClickBackKey;

		private List<MenuParts_ArenaView> m_arenaList;

		/// <summary>
		/// GetComponent is called again on each access.
		/// </summary>
		private CanvasGroup m_canvasGroup { get { return GetComponent<CanvasGroup>(); } }

		private void InvokeBackKey()
		{
			m_onClickBackKey();
		}

		public IEnumerator Setup( System.Action onClickBackKey )
		{
			m_onClickBackKey = onClickBackKey;

			// This listener is removed before it is added on each Setup call, so the back button
			// holds only one of them.
			if( m_backButton != null && m_onClickBackKey != null )
			{
				m_backButton.onClick.RemoveListener( InvokeBackKey );
				m_backButton.onClick.AddListener( InvokeBackKey );
			}

			m_canvasGroup.alpha = 0f;

			SetSeasonRemainingTime();

			// A non-null list means a previous FirstOpenFlow has already built the rows.
			if( m_arenaList != null )
			{
				ReloadFriends();
				m_scrollRect.ResetPosition();
				m_canvasGroup.alpha = 1f;
				yield break;
			}

			yield return FirstOpenFlow();
			TutorialManager.Instance.StartFirstTutorial( TutorialManager.eTips.ARENA_VIEW, null, null );
		}

		public IEnumerator FirstOpenFlow()
		{
			// The list is assigned before the first yield, so any Setup that arrives afterward
			// takes the reuse path.
			m_arenaList = new List<MenuParts_ArenaView>();

			Menu_NowLoading.Instance.Setup_Connecting();
			yield return Apis.Api_GetFriendData();

			var sPool = ServerDataPool.Instance;
			var arenaRankDatas = sPool.GetList(ServerDataPool.eDataType.ArenaRankData).GetDataAll<ArenaRankData>();
			// Reversing puts the last record returned by GetDataAll first; GetScrollHeight treats
			// dat[0] and the last element specially.
			var dat = arenaRankDatas.Reverse().ToArray();
			
			yield return CreateList( dat );
			yield return SetScrollHeight( dat );

			m_canvasGroup.alpha = 1f;

			SetActiveEffect( true );
			Menu_NowLoading.Instance.Deactive( true );
		}

		private IEnumerator CreateList( ArenaRankData[] dat )
		{
			var userData = UserData.GetData();
			int userRank = userData.arena_rank;
			int maxRank = userData.max_arena_rank;
			int seasonMaxRank = userData.season_max_arena_rank;

			for( int i=0; i<dat.Length; i++ )
			{
				var obj = Instantiate( m_arenaContainer ) as GameObject;
				var parts = obj.GetComponent<MenuParts_ArenaView>();
				// Rows are appended in dat order, so m_arenaList[i] matches dat[i];
				// GetScrollHeight depends on that pairing.
				yield return parts.Setup( dat[i], userRank, maxRank, seasonMaxRank
				                                  , OpenRateRewardPopup, OpenSeasonRewardPopup );
				UGUIUtil.BindTransform(m_anchor, obj.transform);

				m_arenaList.Add( parts );
			}
		}

		private void ReloadFriends()
		{
			foreach( var arenaView in m_arenaList )
				arenaView.ReloadFriends();
		}

		private void SetSeasonRemainingTime()
		{
			// The remaining time until league_term_end_at is formatted, and a fixed prefix word is
			// then removed from it.
			string timeStr = RealTimeManager.LeftTimeString( (ulong)UserData.league_term_end_at, false );
			timeStr = timeStr.Replace( "あと", string.Empty );
			m_seasonRemainingTimeText.text = timeStr;
		}

		private IEnumerator SetScrollHeight( ArenaRankData[] dat )
		{
			var userData = UserData.GetData();
			int userRank = userData.arena_rank;
			float height = GetScrollHeight( userRank, dat );

			// A height of -1 signals that the user is on the last row. In that case the view is
			// forced to the bottom for two frames, and the anchor's resulting y is used as the
			// position.
			if( height != -1 )
			{
				m_scrollRect.SetPosition( height );
				m_scrollRect.ResetPosition();
				yield return null;
				m_scrollRect.ResetPosition();
			}
			else
			{
				m_scrollRect.verticalNormalizedPosition = 0f;
				yield return null;
				m_scrollRect.verticalNormalizedPosition = 0f;
				height = m_anchor.GetComponent<RectTransform>().anchoredPosition.y;
				m_scrollRect.SetPosition( height );
			}
		}

		private float GetScrollHeight( int userRank, ArenaRankData[] datas )
		{
			// The user on the first row gets 0, and the user on the last row gets -1.
			if( userRank == datas[0].rank ) return 0;
			if( userRank == datas[datas.Length-1].rank ) return -1;

			float result = 0;

			for( int i=0; i<m_arenaList.Count; i++ )
			{
				if( datas[i].rank != userRank )
				{
					// Each row above the user's row adds its height minus 50, and the user's row
					// subtracts 150; 120 is then added. For rows of height 300 and 250 with the
					// user third, the result is 250 + 200 - 150 + 120 = 420.
					result += m_arenaList[i].GetComponent<RectTransform>().sizeDelta.y - 50f;
				}
				else
				{
					result -= 150f;
					break;
				}
			}

			return result + 120f;
		}

		private void SetActiveEffect( bool isActive )
		{
			foreach( var obj in m_arenaList )
			{
				var parts = obj.GetComponent<MenuParts_ArenaView>();
				parts.effectActive = isActive;
			}
		}

		private void OpenRateRewardPopup(int rank)
		{
			// A second popup cannot open while either one is already active.
			if( m_ratePopup.gameObject.GetActive() || m_seasonPopup.gameObject.GetActive() )
				return;
			m_ratePopup.Setup( rank );
		}

		private void OpenSeasonRewardPopup(int rank)
		{
			if( m_ratePopup.gameObject.GetActive() || m_seasonPopup.gameObject.GetActive() )
				return;
			m_seasonPopup.Setup( rank );
		}

		public void OnClickBackKey()
		{
			// Unlike InvokeBackKey, this path plays the cancel sound before calling the callback,
			// and it does nothing when no callback is stored.
			if( m_onClickBackKey != null )
			{
				var se = Scramble.Game.Sound.SoundNameList.GetResource( Scramble.Game.Sound.SoundNameList.SE.CANCEL );
				Norberex.BaseSystem.Sound.SoundSystem.instance.Play( se );
				m_onClickBackKey.Invoke();
			}
		}
	}
}
