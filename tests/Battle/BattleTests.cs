using System;
using System.Reflection;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.InGame.Order;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using ViewManager = Scramble.InGame.View.ViewManager;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
	[Collection("Engine")]
	public class BattleTests : IDisposable
	{
		public BattleTests() { FrameLoop.Reset(); Utility.SetOnlineMode(false); }
		public void Dispose() { FrameLoop.Reset(); Utility.SetOnlineMode(false); }

		static void Put(ServerDataPool.eDataType type, AbstractData row)
		{
			ServerDataPool.Instance.Clear(type);
			ServerDataPool.Instance.AddData(type, row);
		}

		[Fact]
		public void UnitAndWaveRecordsReadTheMasterRows()
		{
			Put(ServerDataPool.eDataType.UnitAbilityMasterData, new UnitAbilityMasterData {
				id = 70, name = "spawn", level_max = 5, trriger_timing = (int)UnitAbilityMasterData.AbilityTimming.SPAWN,
				ability_type = (int)UnitAbilityMasterData.AbilityType.BUFF,
				parameter1_min = 10, parameter1_max = 30, parameter1_calc_type = (int)UnitAbilityMasterData.ParameterCalcType.INTERPOLATION,
				parameter2_min = 1, parameter2_max = 16, parameter2_calc_type = (int)UnitAbilityMasterData.ParameterCalcType.GEOMETRIC });
			Put(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData {
				id = 10, name = "archer", prefab_name = "unit_archer", unit_type = (int)UnitMasterData.UnitType.SERVANT,
				hit_width = 0.5f, hit_height = 1f, move_speed = 40f, search_range = 3f, base_hp = 100, attack_base = 20,
				attack_type = (int)UnitMasterData.AttackKind.SHOT, target_pattern = 1, action_type = (int)UnitMasterData.MoveZoneType.SKY,
				generate_unit_id = 11, unit_ability_id1 = 70 });
			Put(ServerDataPool.eDataType.WavesMasterData, new WavesMasterData {
				id = 5, enemy2_id = 901, enemy2_level = 3, enemy2_card_id = 400, enemy2_repop_count = 2,
				battle_field_id = 7, ai_deck_set_id = 0, initial_mana = 4, wave_base_hp = 5000 });

			UnitRecord unit = UnitRecord.Create(10, CardMasterData.eRarity.NORMAL, 3);
			Assert.Equal("archer", unit.GetName());
			Assert.Equal(UnitMasterData.UnitType.SERVANT, unit.GetUnitType());
			Assert.Equal(0.5f, unit.GetCollisionWidth().FloatValue);
			Assert.Equal(40f, unit.GetMoveSpeed());
			Assert.Equal(110, unit.GetHp());	// 100 * 1.05^2, rounded
			Assert.True(unit.IsMoveSky() && unit.GetIsSingleTarget());
			Assert.Equal(UnitMasterData.AttackKind.SHOT, unit.GetAttackType());
			Assert.Equal(11, unit.GetSpawnUnitId());

			// level 3 of 5: half way, linearly 20, geometrically 1 * 16^(2/4) = 4
			AbilityRecord ability = Assert.Single(unit.GetAbilities());
			Assert.Equal(20f, ability.GetParameter(0), 2);
			Assert.Equal(4f, ability.GetParameter(1), 2);

			WavesRecord wave = WavesRecord.Create(5);
			Assert.Equal(0, wave.GetEnemyID(0));
			Assert.Equal(901, wave.GetEnemyID(1));
			Assert.Equal(3, wave.GetEnemyLevel(1));
			Assert.Equal(400, wave.GetEnemyCardID(1));
			Assert.Equal(2, wave.GetEnemyRepop(1));
			Assert.Equal(7, wave.GetBattleFieldID());
			Assert.Equal(4, wave.GetInitialMana());
			Assert.Equal(5000, wave.GetCampHp());
			Assert.False(wave.IsAI());
		}

		static InGameController CreateController(out Board.EncampmentInfo positive, out Board.EncampmentInfo negative)
		{
			var igc = new GameObject("InGameController").AddComponent<InGameController>();
			igc.CreateMembers();
			// The encampments are made by Board.InitializePlayer, which needs the players' decks
			// and views; the rule reads only these two.
			positive = new Board.EncampmentInfo();
			negative = new Board.EncampmentInfo();
			typeof(Board).GetField("m_positiveEncampmentInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc.board, positive);
			typeof(Board).GetField("m_negativeEncampmentInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc.board, negative);
			return igc;
		}

		[Fact]
		public void StandardRuleFinishesOnCampBreakRetireAndTimeUp()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);

			var rule = new StandardRule(180, 60, 0);
			Assert.False(rule.IsFinish(igc));

			negative.isCampBroken = true;
			Assert.True(rule.IsFinish(igc));
			Assert.Equal(ResultType.POSITIVE_SIDE_WIN, rule.result);
			positive.isCampBroken = true;
			Assert.True(rule.IsFinish(igc));
			Assert.Equal(ResultType.DRAW, rule.result);

			rule = new StandardRule(180, 60, 0);
			positive.isCampBroken = negative.isCampBroken = false;
			rule.Retired();
			Assert.True(rule.IsFinish(igc));
			Assert.True(rule.IsPlayerRetire());

			// Online time up: the side with fewer broken forts wins.
			Utility.SetOnlineMode(true);
			rule = new StandardRule(180, 60, 0);
			igc.time.gameTime.milliSec = 180000;
			Assert.False(rule.IsFinish(igc));
			igc.time.gameTime.milliSec = 181000;
			positive.AddBrokenMyFortCount(BoardLane.LaneType.HomeLeft);
			Assert.True(rule.IsFinish(igc));
			Assert.Equal(ResultType.POSITIVE_SIDE_LOSE, rule.result);
		}

		[Fact]
		public void OrderManagerGivesDueOrdersByTimeOwnerAndId()
		{
			var orders = new OrderManager();
			orders.AddOrder(new SelectCardOrder(5, 0, Player.ConnectionType.VISITOR_1, new BoardTime(120)));
			orders.AddOrder(new SelectCardOrder(9, 1, Player.ConnectionType.HOME, new BoardTime(120)));
			orders.AddOrder(new SelectCardOrder(3, 2, Player.ConnectionType.HOME, new BoardTime(120)));
			orders.AddOrder(new UseCardOrder(1, 3, Player.ConnectionType.VISITOR_1, new BoardTime(60), new F32Vector3()));
			orders.AddOrder(new SelectCardOrder(2, 4, Player.ConnectionType.HOME, new BoardTime(180)));

			Assert.Equal(1, orders.GetNextOrder(new BoardTime(120)).orderId);
			Assert.Equal(3, orders.GetNextOrder(new BoardTime(120)).orderId);
			Assert.Equal(9, orders.GetNextOrder(new BoardTime(120)).orderId);
			Assert.Equal(5, orders.GetNextOrder(new BoardTime(120)).orderId);
			Assert.Null(orders.GetNextOrder(new BoardTime(120)));
			Assert.Equal(OrderType.SELECT_CARD, orders.GetNextOrder(new BoardTime(180)).orderType);
		}

		[Fact]
		public void BoardTicksFillManaWhileAUseCardOrderWaitsForItsTick()
		{
			Put(ServerDataPool.eDataType.CardMasterData, new CardMasterData { id = 10160, cost = 3, sortie_count = 1 });
			Put(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 10160 });
			Put(ServerDataPool.eDataType.ConstantMasterData, new ConstantMasterData { key = "mana_start_value", value = "4" });
			// An empty asset table, as the local server gives: no asset bundles, so no prefabs.
			typeof(AssetManager).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(new GameObject("Root").AddComponent<AssetManager>(), new ABTable());
			OptionSettings.LoadOrCreateDefault();

			// A direct start of the InGame scene: no user data, so both decks come from the quest's wave.
			var scene = new GameObject("InGameScene").AddComponent<SceneRoot_InGame>();
			var go = new GameObject("InGameController");
			go.SetActive(false);
			var igc = go.AddComponent<InGameController>();
			// What InGameController.Start takes from the scene (its lord outline switchers are scene objects too).
			typeof(InGameController).GetField("m_scene", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc, scene);
			typeof(InGameController).GetField("m_viewManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(igc, go.AddComponent<ViewManager>());
			Utility.SetupMyDeviceConnectionTypeSingle();
			igc.CreateMembers();
			igc.SetupQuestRecord(scene.GetQuestDetailRecord());
			igc.SetupBgSoundSet();
			igc.board.InitializePlayer(igc, null, null, null, null);
			igc.SetupRule();
			Player home = igc.board.GetHomePlayer();
			Assert.Equal(4f, home.mana.manaValue.FloatValue);

			igc.SendUseCardOrder((int)Player.ConnectionType.HOME, 0, 0, -2000, igc.time.GetUserCommandProcTime());
			// Board.UpdateBoard needs the river, and Board.InitializeRiver spawns its bridges as units,
			// each with a UnitView prefab: here the ticks run the orders and the players only.
			while (igc.time.boardTime.milliSec < 1000)
			{
				FrameLoop.Step();
				igc.time.RefleshTimer(igc);
				while (igc.time.boardTime.milliSec < 1000 && igc.time.TryUpdateBoardTime(false, igc))
				{
					igc.UpdateOrder();
					foreach (Player player in igc.board.GetAllPlayers()) player.UpdatePlayer(igc);
				}
			}

			Assert.Equal(1020, igc.time.boardTime.milliSec);
			Assert.Equal(4f + 17 * 0.06f * Scramble.GameDefines.MANA_PER_SEC, home.mana.manaValue.FloatValue, 2);
			Assert.Equal(OrderType.USE_CARD, igc.orderManager.GetNextOrder(new BoardTime(1060)).orderType);
		}
	}
}
