/*
 * Scene root for the tournament top. OnInit starts GameFlow, which sets up the header and footer,
 * connects the menu's room events to the lobby manager and the lobby's results to scene changes,
 * and then loads event battle data and items behind the loading screen. A player who has finished
 * the tournament tutorial gets the lobby started before the menu appears. Otherwise the menu
 * appears first, the tutorial runs, and the lobby starts only after it ends. Typed room ids are
 * kept uppercased in m_roomId, which both joining and the found-room transition use.
 */
using Norberex.BaseSystem.Scene;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Battle.Room;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Scramble.Game.Battle.Tournament
{
	public class SceneRoot_TournamentTop : AbstractSceneRoot
	{
		[SerializeField] private UITournamentTop m_menuTournament;
		[SerializeField] private Scramble.Game.Battle.Top.LobbyManager m_lobbyManager;
		private string m_roomId;

		protected override void OnSetArg(Dictionary<string, object> arg)
		{
			base.OnSetArg(arg);
		}

		protected override void OnInit()
		{
			StartCoroutine(GameFlow());
		}

		IEnumerator GameFlow()
		{
			// The lobby stays inactive until GameFlow reaches the branch that starts it.
			m_lobbyManager.gameObject.SetActive(false);
			// ヘッダーフッターセット
			Menu_Header.Instance.SetActive(true, false);
			Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE, true);
			Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.Tournament);
			Menu_Footer.Instance.SetBadge(Menu_Footer.eButton.Tournament, false);

			m_menuTournament.onCreateRoom.AddListener(OnClickCreateRoom);
			m_menuTournament.onClickJoinRoom.AddListener(OnClickJoinRoom);
			m_menuTournament.onChangeRoomId.AddListener(OnChangeRoomId);
			m_lobbyManager.onFoundRoom.AddListener(OnFoundRoom);
			m_lobbyManager.onCreateRoom.AddListener(OnCrateRoom);

			Menu_NowLoading.Instance.Setup_NowLoading();

			yield return Apis.Api_GetEventBattleData();

			//ここでアイテム情報を取得
			yield return Apis.Api_GetItem();

			bool isEndTutorial = TutorialManager.Instance.IsEndFirstTutorial(TutorialManager.eTips.TOURNAMENT);
			if (isEndTutorial)
			{
				m_lobbyManager.gameObject.SetActive(true);
				yield return StartCoroutine(m_lobbyManager.StartCR());

				Menu_NowLoading.Instance.Deactive(useFade: true);
				m_menuTournament.Setup();
			}
			else
			{
				m_menuTournament.Setup();
				Menu_NowLoading.Instance.Deactive(useFade: true);

				//トーナメントチュートリアル
				TutorialManager.Instance.StartFirstTutorial(TutorialManager.eTips.TOURNAMENT, null);
				// Polled once per frame until the tutorial reports that it has ended.
				while (TutorialManager.Instance.isFirstTutorialing())
				{
					yield return null;
				}

				m_lobbyManager.gameObject.SetActive(true);
				yield return StartCoroutine(m_lobbyManager.StartCR());
			}

			yield return null;
		}

		protected override IEnumerator OnTerm()
		{
			yield break;
		}

		private void OnClickCreateRoom()
		{
			m_lobbyManager.TryCreateRoom();
		}

		private void OnClickJoinRoom()
		{
			m_lobbyManager.TrySearchRoom(m_roomId);
		}

		private void OnFoundRoom()
		{
			// Joining passes the stored id with false, whereas a created room passes its own id
			// with true; both mark the scene as entered from the tournament.
			var sceneParam = SceneRoot_BattleRoom.ArgData.CreateArg(m_roomId, false, -1.0f, -1.0f,
				m_menuTournament.rule, MatchingManager.BattleType.normal);
			sceneParam.Add("fromTournamentScene", true);
			SceneChanger.Instance.Change("Battle/Room", sceneParam);
		}

		private void OnCrateRoom(string roomId)
		{
			var sceneParam = SceneRoot_BattleRoom.ArgData.CreateArg(roomId, true, -1.0f, -1.0f,
				m_menuTournament.rule, MatchingManager.BattleType.normal);
			sceneParam.Add("fromTournamentScene", true);
			SceneChanger.Instance.Change("Battle/Room", sceneParam);
		}

		private void OnChangeRoomId(string value)
		{
			// Uppercasing makes the stored id independent of input case, so ab12 is stored as
			// AB12.
			m_roomId = value.ToUpper();
		}
	}
}
