/*
 * Top screen of the tournament menu. Setup splits the pooled event battle data by type and sends
 * event quests to the event plate and coliseum battles to the challenge plate. Clicking a banner
 * loads that battle's static decks into the data pool and moves to the SortieReady scene with a
 * dictionary of arguments. Room match events and the rule pass straight through to the room plate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Norberex.BaseSystem.AB;
using Scramble.Game;
using Scramble.Game.Battle;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Battle.Top;
using Scramble.Game.Common;
using Scramble.Game.Common.UI;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Norberex.BaseSystem.Scene;

namespace Scramble.Game.Battle.Tournament {
	public class UITournamentTop : MonoBehaviour {
		[SerializeField] private TournamentEventPlate		m_eventPlate;
		[SerializeField] private TournamentChallengePlate	m_challengePlate;
		[SerializeField] private CustomScrollRect			m_scrollRect;

		[SerializeField] private RoomMatchPlate				m_menuRoom;

		/// <summary>
		/// These properties forward the room plate's events so callers can subscribe without
		/// holding the plate itself.
		/// </summary>
		public UnityEvent onCreateRoom { get { return m_menuRoom.onClickCreateRoom; } }
		public InputField.OnChangeEvent onChangeRoomId { get { return m_menuRoom.onChangeRoomId; } }
		public UnityEvent onClickJoinRoom { get { return m_menuRoom.onClickJoinRoom; } }

		public MatchingManager.eRule rule { get { return  m_menuRoom.rule; } }

		public void Setup() {
			var serverDataPool	= ServerDataPool.Instance;
			var battleData		= serverDataPool.GetList(ServerDataPool.eDataType.EventBattleData).GetDataAll<EventBattleData>();

			// Only event quest and coliseum battles are shown; all others are dropped here.
			var eventData		= battleData.Where(w => w.event_type_enum == BattleMasterData.eEventType.EventQuest).ToArray();
			var challengeData	= battleData.Where(w => w.event_type_enum == BattleMasterData.eEventType.Coliseum).ToArray();

			// Both plates are set up before the scroll content is rebuilt, so their sizes are
			// known by then.
			m_eventPlate.Setup(eventData, this.OnClickEvent);
			m_challengePlate.Setup(challengeData, this.OnClickChallenge);

			LayoutRebuilder.ForceRebuildLayoutImmediate(m_scrollRect.content);
		}

		public void OnClickRoomBattleHelp() {
			WebViewWindow.Instance.Setup();
			StartCoroutine(WebViewWindow.Instance.VisibleWindow(WebViewWindow.eUrlId.RateBattle));
		}

		/// <summary>
		/// Replaces the pooled static decks with this battle's decks and makes deck id 1 active
		/// before the scene change.
		/// </summary>
		private void OnClickEvent(EventBattleData data) {
			var serverDataPool	= ServerDataPool.Instance;
			serverDataPool.Clear(ServerDataPool.eDataType.StaticDeckData);
			serverDataPool.AddData(ServerDataPool.eDataType.StaticDeckData, data.static_decks);
			(serverDataPool.GetList(ServerDataPool.eDataType.StaticDeckData) as StaticDeckList).SetActiveDeckId(1);

			// 画面遷移用の引数オブジェクト
			Dictionary<string, object> args	= new Dictionary<string, object>();
			// SortieReady reads these keys. The optional keys staticDecks and bonus_card_ids are
			// added only when their arrays are non-empty.
			args.Add("mode",        data.id);
			args.Add("battleType",  "eventBattle");

			// Event banners always pass EventQuest, while OnClickChallenge passes the battle's own
			// event type.
			args.Add("eventType",   BattleMasterData.eEventType.EventQuest);
			args.Add("battleMasterData", data);
			args.Add("staticDeckGroupId", data.static_deck_group_id);

			if(data.static_decks != null && data.static_decks.Length > 0) {
				args.Add("staticDecks", data.static_decks);
			}

			// event_data is read without a null check here and in OnClickChallenge.
			args.Add("treasure_box_ids", data.event_data.GetTreasureBoxIds());

			var bonusCardIds = data.event_data.campaign_card_ids;
			if(bonusCardIds != null && bonusCardIds.Length > 0) {
				args.Add("bonus_card_ids", bonusCardIds);
			}

			SceneChanger.Instance.Change("SortieReady", args);
		}

		private void OnClickChallenge(EventBattleData data) {
			var serverDataPool	= ServerDataPool.Instance;
			serverDataPool.Clear(ServerDataPool.eDataType.StaticDeckData);
			serverDataPool.AddData(ServerDataPool.eDataType.StaticDeckData, data.static_decks);
			(serverDataPool.GetList(ServerDataPool.eDataType.StaticDeckData) as StaticDeckList).SetActiveDeckId(1);

			// 画面遷移用の引数オブジェクト
			Dictionary<string, object> args	= new Dictionary<string, object>();
			args.Add("mode",        data.id);
			args.Add("battleType",  "coliseumBattle");

			// Here the type comes from the data; only coliseum battles reach this handler through
			// Setup.
			args.Add("eventType",   data.event_type_enum);
			args.Add("battleMasterData", data);
			args.Add("staticDeckGroupId", data.static_deck_group_id);

			if(data.static_decks != null && data.static_decks.Length > 0) {
				args.Add("staticDecks", data.static_decks);
			}

			args.Add("treasure_box_ids", data.event_data.GetTreasureBoxIds());

			var bonusCardIds = data.event_data.campaign_card_ids;
			if(bonusCardIds != null && bonusCardIds.Length > 0) {
				args.Add("bonus_card_ids", bonusCardIds);
			}

			SceneChanger.Instance.Change("SortieReady", args);
		}
	}
}
