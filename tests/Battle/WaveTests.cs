/*
 * Checks a quest's move to its next wave and the body of its finish request, using the game's own
 * classes. The first test fills ServerDataPool with master rows, assembles an InGameController by
 * hand, wins wave 1 and checks what the state change loads for wave 2. The second catches the
 * finish API's request on a local HttpListener while the frame loop runs its coroutine. Both tests
 * run offline on a freshly reset FrameLoop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.InGame;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Lib.Api;
using UnityEngine;
using Xunit;
using ViewManager = Scramble.InGame.View.ViewManager;

namespace Tests.Battle
{
	// A quest's later waves and its finish request.
	[Collection("Engine")]
	public class WaveTests : IDisposable
	{
		public WaveTests() { FrameLoop.Reset(); Utility.SetOnlineMode(false); }
		public void Dispose() { FrameLoop.Reset(); }

		/// <summary>
		/// Replaces all rows of one data type with the given JSON, so an earlier test's master data
		/// does not mix in; types not passed here keep whatever rows they had.
		/// </summary>
		static void Put<T>(ServerDataPool.eDataType type, params string[] rows) where T : AbstractData
		{
			ServerDataPool.Instance.Clear(type);
			foreach (var row in rows) ServerDataPool.Instance.AddData(type, JsonUtility.FromJson<T>(row));
		}

		[Fact]
		public void ClearedMiddleWaveStartsTheNextWithItsRuleAndDeck()
		{
			// Wave 1 sends scripted enemies, wave 2 is an AI on deck set 3 (goblins, card 20010).
			Put<QuestDetailMasterData>(ServerDataPool.eDataType.QuestDetailMasterData, "{\"id\":1010101,\"game_time\":180,\"mana_twice_start_time\":60,\"wave_id1\":1,\"wave_id2\":2}");
			Put<WavesMasterData>(ServerDataPool.eDataType.WavesMasterData, "{\"id\":1}", "{\"id\":2,\"ai_deck_set_id\":3}");
			Put<EnemyDecksMasterData>(ServerDataPool.eDataType.EnemyDecksMasterData, "{\"id\":30,\"set_id\":3,\"ai_level\":2,\"card_id1\":20010,\"card_id2\":20010,\"card_id3\":20010,\"card_id4\":20010,\"card_id5\":20010,\"card_id6\":20010,\"card_id7\":20010,\"card_id8\":20010}");
			Put<CardMasterData>(ServerDataPool.eDataType.CardMasterData, "{\"id\":10160,\"unit_id\":10160,\"cost\":3,\"sortie_count\":1}", "{\"id\":20010,\"unit_id\":20010,\"cost\":2,\"sortie_count\":3}");
			Put<UnitMasterData>(ServerDataPool.eDataType.UnitMasterData, "{\"id\":10160}", "{\"id\":20010}");
			typeof(AssetManager).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(new GameObject("Root").AddComponent<AssetManager>(), new ABTable());
			OptionSettings.LoadOrCreateDefault();

			// What InGameStateLoad sets up for the first wave, on a scene started without user data.
			var scene = new GameObject("InGameScene").AddComponent<SceneRoot_InGame>();
			var go = new GameObject("InGameController");
			// The object is deactivated before the controller is added, so Unity's Awake, Start
			// and Update do not run on it; the test calls each setup step itself instead.
			go.SetActive(false);
			var igc = go.AddComponent<InGameController>();
			typeof(InGameController).GetField("m_scene", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc, scene);
			typeof(InGameController).GetField("m_viewManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc, go.AddComponent<ViewManager>());
			Utility.SetupMyDeviceConnectionTypeSingle();
			igc.CreateMembers();
			igc.SetupQuestRecord(scene.GetQuestDetailRecord());
			igc.SetupBgSoundSet();
			igc.board.InitializePlayer(igc, null, null, null, null);
			igc.SetupRule();
			Player com = igc.board.GetVisitor1Player();
			// Wave 1's row has no ai_deck_set_id; the opponent starts with card 10160 first in its
			// deck and no AI updater.
			Assert.Equal(10160, com.deck.GetDeckCard(0).GetID());
			Assert.False(com.HasAIUpdater());

			// Wave 1 won after the mana bonus began.
			igc.rule.GoManaBonusTime();
			igc.board.negativeEncampmentInfo.isCampBroken = true;
			Assert.True(igc.rule.IsFinish(igc));
			InGameStateBase state = new InGameStateGame().GetNextState(igc);
			Assert.IsType<InGameStateFadeOut>(state);
			// Initialising the fade-out state loads the next wave. waveIndex counts from zero, no
			// win is given and mana bonus time ends. The opponent's deck comes from set 3, whose
			// eighth card (index 7) is 20010.
			state.StateInitialize(igc);

			Assert.Equal(1, igc.waveIndex);
			Assert.False(igc.rule.IsPlayerWin(igc.board.GetMyPlayer()));
			Assert.False(igc.rule.IsManaBonusTime());
			Assert.Equal(20010, com.deck.GetDeckCard(7).GetID());
			Assert.True(com.HasAIUpdater() && com.HasWaveUpdater());
		}

		[Fact]
		public void QuestFinishBodyCarriesTheAchievement()
		{
			// Port 0 makes the system pick a free port; stopping the TcpListener leaves that port
			// for HttpListener.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			try
			{
				string request = null;
				// Records the request path and body on the listener's thread, then closes the
				// response so the client's request completes.
				listener.BeginGetContext(result =>
				{
					var context = listener.EndGetContext(result);
					request = context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd();
					context.Response.Close();
				}, null);
				ServerURL.SetBaseURL(new ServerURL("test", url, url, false, "127.0.0.1", 0, "127.0.0.1", false));
				new GameObject("HttpManager").AddComponent<HttpManager>().SetHttpHeader(new ScrambleHttpHeader());
				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.QuestStartData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.QuestStartData, new QuestStartData { user_quest_detail_history_id = 77 });
				// Serialised as enemy_crush_units [{id:5, units:[{id:7, num:2}]}]: outer keys
				// become ids, and inner pairs become id and num.
				var crushed = new Dictionary<int, Dictionary<int, int>> { { 5, new Dictionary<int, int> { { 7, 2 } } } };

				// The Achievement arguments fill the achievement fields in the order the expected
				// body lists them, from remaining_time 95 to enemy_crush_units. The leading 1
				// becomes result, and history id 77 comes from QuestStartData.
				HttpManager.Instance.StartCoroutine(Apis.Api_QuestFinish(1, new Achievement(95, 1, 10160, 2, 1, 2, 1, new[] { 300, 0 }, 800, 0, new[] { 4, 1 }, crushed)));
				// Steps the frame loop until the request arrives, at most 600 times 16 ms, about
				// 9.6 s.
				for (int i = 0; i < 600 && request == null; i++) { FrameLoop.Step(); Thread.Sleep(16); }

				Assert.Equal("/api/quests/finish {\"user_quest_detail_history_id\":77,\"result\":1,\"achievement\":{\"remaining_time\":95,\"use_lord_spell_count\":1,"
					+ "\"finisher_unit_id\":10160,\"fallen_fort_count\":2,\"fallen_camp_count\":1,\"crush_fort_count\":2,\"crush_camp_count\":1,"
					+ "\"fort_hp_list\":[300,0],\"camp_hp\":800,\"enemy_crush_count_by_magic\":0,\"summon_counts\":[4,1],"
					+ "\"enemy_crush_units\":[{\"id\":5,\"units\":[{\"id\":7,\"num\":2}]}]}}", request);
			}
			finally { listener.Close(); }
		}
	}
}
