/*
 * Tests battle rules, unit abilities, order queueing and the in-game frame tick against master
 * rows placed in the shared ServerDataPool instance. Each test builds only the controller parts it
 * reaches. CreateController hands fresh encampment records to the board by reflection. CreateUnit
 * adds a unit over a river with no bridges. StartInGame runs the scene's setup calls in order over
 * an empty asset table. The constructor and Dispose both reset the frame loop and offline mode, so
 * one test's clock or mode is not seen by the next.
 */
using System;
using System.Globalization;
using System.Reflection;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame;
using Scramble.InGame.Controller;
using Scramble.InGame.Collision;
using Scramble.InGame.Model;
using Scramble.InGame.Model.Ability;
using Scramble.InGame.Order;
using Scramble.InGame.View;
using ResultType = Scramble.InGame.Model.ResultType;
using Scramble.Lib.CRIWrapper;
using Norberex.BaseSystem.AB;
using Scramble.Lib.Api;
using Scramble.Stub.MasterAccessor;
using UnityEngine;
using Xunit;

namespace Tests.Battle
{
	/// <summary>
	/// Test classes in one xUnit collection do not run in parallel, which these tests rely on
	/// because they share FrameLoop, ServerDataPool and the online mode flag.
	/// </summary>
	[Collection("Engine")]
	public class BattleTests : IDisposable
	{
		/// <summary>
		/// Resetting in both places means a test starts clean even when an earlier test threw
		/// before reaching its cleanup.
		/// </summary>
		public BattleTests() { FrameLoop.Reset(); Utility.SetOnlineMode(false); }
		public void Dispose() { FrameLoop.Reset(); Utility.SetOnlineMode(false); }

		/// <summary>
		/// GetField here searches only the object's runtime type, so a private field declared on a
		/// base class is not found; SetValue on the null result then throws a
		/// NullReferenceException.
		/// </summary>
		static void Set(object o, string field, object value)
		{
			o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
		}

		/// <summary>
		/// Clearing first replaces the whole table of that type with one row, so a lookup sees only
		/// this row whatever earlier tests added.
		/// </summary>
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
			// Unit 10 refers to ability 70 through unit_ability_id1, which is why GetAbilities
			// below yields exactly one record.
			Put(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 10, base_hp = 100, unit_ability_id1 = 70 });
			// A wave whose ai_deck_set_id is 0 is expected to report that it is not an AI wave.
			Put(ServerDataPool.eDataType.WavesMasterData, new WavesMasterData { id = 5, ai_deck_set_id = 0 });

			// Unit level 3 at NORMAL rarity; both the HP growth and the ability's level come from
			// this level.
			UnitRecord unit = UnitRecord.Create(10, CardMasterData.eRarity.NORMAL, 3);
			Assert.Equal(110, unit.GetHp());	// 100 * 1.05^2, rounded

			// level 3 of 5: half way, linearly 20, geometrically 1 * 16^(2/4) = 4
			AbilityRecord ability = Assert.Single(unit.GetAbilities());
			// The third argument compares the floats to 2 decimal places.
			Assert.Equal(20f, ability.GetParameter(0), 2);
			Assert.Equal(4f, ability.GetParameter(1), 2);

			Assert.False(WavesRecord.Create(5).IsAI());
		}

		[Fact]
		public void MusicTimingsReadTheMastersDotDecimalsOnACommaDecimalDevice()
		{
			// Both keys are added after a single Clear, so the constant table holds exactly these
			// two rows.
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ConstantMasterData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ConstantMasterData, new ConstantMasterData { key = "ingame_fade_bgm_time", value = "0.5" });
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ConstantMasterData, new ConstantMasterData { key = "ingame_delay_result_bgm_time", value = "1.5" });
			// The culture is saved and put back in finally. Under de-DE, a culture-sensitive
			// float.Parse reads "0.5" as 5, because the dot is taken as a group separator, and the
			// asserts below would catch that.
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// A bare controller on its own GameObject; SetupBGMManager is expected to copy the
				// two constants into the BGM manager's fields.
				var igc = new GameObject("InGameController").AddComponent<InGameController>();
				igc.SetupBGMManager();
				Assert.Equal(0.5f, igc.bgmManager.fadeOutBGMTime);
				Assert.Equal(1.5f, igc.bgmManager.delayResultBGMTime);
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		/// <summary>
		/// Returns a controller with its members created and both encampment records swapped for
		/// new ones handed back through out. A test can then flip isCampBroken or add broken forts,
		/// and the board reads the same objects.
		/// </summary>
		static InGameController CreateController(out Board.EncampmentInfo positive, out Board.EncampmentInfo negative)
		{
			var igc = new GameObject("InGameController").AddComponent<InGameController>();
			igc.CreateMembers();
			// The encampments are made by Board.InitializePlayer, which needs the players' decks
			// and views; the rule reads only these two.
			positive = new Board.EncampmentInfo();
			negative = new Board.EncampmentInfo();
			Set(igc.board, "m_positiveEncampmentInfo", positive);
			Set(igc.board, "m_negativeEncampmentInfo", negative);
			return igc;
		}

		[Fact]
		public void StandardRuleFinishesOnCampBreakRetireAndTimeUp()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);

			var rule = new StandardRule(180, 60, 0);
			// No camp broken, no retire, and game time at its start, so the rule is not yet
			// finished.
			Assert.False(rule.IsFinish(igc));

			negative.isCampBroken = true;
			// Only the negative camp is broken, so the positive side wins and the rule keeps that
			// result.
			Assert.True(rule.IsFinish(igc));
			Assert.Equal(ResultType.POSITIVE_SIDE_WIN, rule.result);
			positive.isCampBroken = true;
			// With both camps broken the same rule now reports a draw, so IsFinish recomputes the
			// result on each call rather than keeping the first one.
			Assert.True(rule.IsFinish(igc));
			Assert.Equal(ResultType.DRAW, rule.result);

			// A new rule, since the old one has settled its result; both camps are cleared so that
			// only the retire can end this one.
			rule = new StandardRule(180, 60, 0);
			positive.isCampBroken = negative.isCampBroken = false;
			rule.Retired();
			Assert.True(rule.IsFinish(igc));
			Assert.True(rule.IsPlayerRetire());

			// Online time up: the side with fewer broken forts wins.
			Utility.SetOnlineMode(true);
			// Dispose turns online mode off again, so setting it here does not carry into other
			// tests.
			rule = new StandardRule(180, 60, 0);
			// At exactly 180000 ms the game is not over; at 181000 it is, and the positive side,
			// holding the one broken fort, loses.
			igc.time.gameTime.milliSec = 180000;
			Assert.False(rule.IsFinish(igc));
			igc.time.gameTime.milliSec = 181000;
			positive.AddBrokenMyFortCount(BoardLane.LaneType.HomeLeft);
			Assert.True(rule.IsFinish(igc));
			Assert.Equal(ResultType.POSITIVE_SIDE_LOSE, rule.result);
		}

		// A unit as the spawner makes it, without its views: the asset table is empty, so there are no prefabs.
		static Unit CreateUnit(InGameController igc, UnitMasterData master, UnitArgBase arg = null)
		{
			// Put replaces the unit table, so this master's id is the only one UnitRecord.Create
			// can resolve.
			Put(ServerDataPool.eDataType.UnitMasterData, master);
			// The river without its bridges, which Board.InitializeRiver spawns as units.
			Set(igc.board, "m_river", new River());
			Set(igc.board.river, "m_bridge", new System.Collections.Generic.List<Scramble.InGame.Collision.Rect2D>());
			// The unit is HOME side at the origin, level 1 at NORMAL rarity; a null argument
			// becomes a default UnitArgBase.
			return new NormalUnit(Player.ConnectionType.HOME, new F32Vector3(), UnitRecord.Create(master.id, CardMasterData.eRarity.NORMAL, 1), arg ?? new UnitArgBase(), igc);
		}

		[Fact]
		public void StateChangeAbilityFiresOnlyWhenTheStateChanges()
		{
			// Self damage of a tenth of the max HP at each state change.
			Put(ServerDataPool.eDataType.UnitAbilityMasterData, new UnitAbilityMasterData {
				id = 71, level_max = 5, trriger_timing = (int)UnitAbilityMasterData.AbilityTimming.STATE_CHANGE,
				ability_type = (int)UnitAbilityMasterData.AbilityType.SELF_DAMAGE, parameter1_min = 600, parameter1_max = 600 });
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);
			var arg = new UnitArgBase();
			// A wait of 1000 keeps the unit in its spawn wait through the five thinking calls
			// below.
			arg.SetWaitTime(1000);
			Unit unit = CreateUnit(igc, new UnitMasterData { id = 10, base_hp = 100, unit_ability_id1 = 71 }, arg);

			// In its spawn wait the unit stays in the Idle state it was made in.
			for (int i = 0; i < 5; i++) unit.ThinkingUnit(igc);
			// Any self damage would drop HP below its base of 100, so an unchanged HP shows that
			// the ability did not fire.
			Assert.Equal(100, unit.unitHelth.hp);
		}

		[Fact]
		public void SkyOnlyAttackerTargetsAJumpingGroundUnit()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);
			Unit target = CreateUnit(igc, new UnitMasterData { id = 10, base_hp = 100 });
			target.currentState = new UnitStateJump(target, igc);

			// Only the sixth flag is true; the first argument, 3, is the priority the assert
			// expects back for the jumping target.
			var skyOnly = new AttackTargetSelect(3, 0, 0, 0, false, true, false, false);
			Assert.Equal(3, skyOnly.GetPriority(target));
		}

		[Fact]
		public void RiverFreezesOnAStageWithoutItsObject()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);
			var river = new River();

			// The controller comes from CreateController with no stage loaded, so SetFrozen runs
			// without the river's scene object and must still mark the river frozen.
			river.SetFrozen(3000, igc.board);
			Assert.True(river.isFrozen);
		}

		/// <summary>
		/// A preview that only counts its deletions, so a test can see whether each one was deleted
		/// exactly once.
		/// </summary>
		class Preview : IPreviewUnits
		{
			public int deleted;
			public void DeleteUnit(Scramble.Lib.Util.ObjectPoolManager pool) { deleted++; }
			public void UpdateView(InGameController controller, F32Vector3 pos) { }
			public bool IsCannnotMovable() { return false; }
			public UnitBody GetBody() { return null; }
		}

		[Fact]
		public void AutoDestroyDeletesEachPreviewOnceWhenItsTimeComes()
		{
			var manager = new AutoDestroyManager();
			Preview a = new Preview(), b = new Preview(), c = new Preview();
			// Containers 1 to 3 get destroy times 100, 200 and 200; container 2 is then moved to
			// 300.
			manager.AddContainor(1, a, new F32Vector3(), 100);
			manager.AddContainor(2, b, new F32Vector3(), 200);
			manager.AddContainor(3, c, new F32Vector3(), 200);
			manager.SetContainerDestroyTime(2, 300);

			// At 250, previews 1 and 3 are due and deleted while 2 waits; at 350, 2 is due too.
			// Deleting any preview twice would show as a count of 2.
			manager.UpdateDestroy(new BoardTime(250));
			manager.UpdateDestroy(new BoardTime(350));
			Assert.Equal(new[] { 1, 1, 1 }, new[] { a.deleted, b.deleted, c.deleted });
			// Each container leaves the queue once its preview is deleted.
			Assert.Empty(manager.unitPreviewQueue);
		}

		[Fact]
		public void CostMaskShowsTheShortfall()
		{
			var go = new GameObject("CardCostMask");
			var mask = go.AddComponent<CardCostMask>();
			var text = go.AddComponent<UnityEngine.UI.Text>();
			Set(mask, "m_enoughText", text);
			Set(mask, "m_appliedMask", go.AddComponent<UnityEngine.UI.Image>());
			// A cost of 4 against mana of 2.5 leaves 1.5 short; the test expects the mask to show
			// this as "2".
			Set(mask, "m_cost", 4);
			mask.SetHand();

			mask.Updatemask(2.5f);
			Assert.Equal("2", text.text);
		}

		[Fact]
		public void OrderManagerGivesDueOrdersByTimeOwnerAndId()
		{
			// The expected order is by due time first: the order at 60 comes before those at 120.
			// Within one time, HOME comes before VISITOR_1, then lower order id first, so 3 comes
			// before 9 even though 9 was added earlier. The second constructor argument plays no
			// part in this order.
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
			// Order 2 falls due at 180, so at 120 the manager gives null rather than handing it
			// over early.
			Assert.Null(orders.GetNextOrder(new BoardTime(120)));
			// Once the time passed in reaches 180, the remaining order is given.
			Assert.Equal(OrderType.SELECT_CARD, orders.GetNextOrder(new BoardTime(180)).orderType);
		}

		/// <summary>
		/// A unit with max HP 1000 that starts at 100, which leaves 900 of room, so heals of 500 or
		/// 250 fit under the maximum.
		/// </summary>
		static Unit CreateUnitAt100Of1000Hp(InGameController igc)
		{
			var arg = new UnitArgBase();
			arg.SetHp(100);
			return CreateUnit(igc, new UnitMasterData { id = 10, base_hp = 1000 }, arg);
		}

		[Fact]
		public void HpKillUpHealsOnlyTheRaiseOfMaxHp()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);
			Unit unit = CreateUnitAt100Of1000Hp(igc);

			// 150 percent a kill, up to 200: a kill heals the 50 percent raise of max HP 1000.
			new UnitAbilityKillUp(AbilityRecord.TestCreate(UnitAbilityMasterData.AbilityTimming.SPAWN,
				UnitAbilityMasterData.AbilityType.KILL_UP, (int)UnitAbilityMasterData.StatusUpTarget.HP, 150, 200), unit).SolveAbility(unit, igc);
			// The heal is queued in the damage pool as a single entry of negative damage, not
			// added to hp at once.
			Assert.Equal(-500, Assert.Single(unit.unitHelth.damagePool.damageSortedList).damage);
		}

		[Fact]
		public void HpStatusUpMultipleHealsItsPercentOfMaxHp()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);
			Unit unit = CreateUnitAt100Of1000Hp(igc);

			new UnitAbilityStatusUpMultiple(AbilityRecord.TestCreate(UnitAbilityMasterData.AbilityTimming.SPAWN,
				UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE, (int)UnitAbilityMasterData.StatusUpTarget.HP, 25), unit).SolveAbility(unit, igc);
			// Parameter 25 as a percent of max HP 1000 gives 250, queued as damage of -250.
			Assert.Equal(-250, Assert.Single(unit.unitHelth.damagePool.damageSortedList).damage);
		}

		[Fact]
		public void SelfDamageCutsTheAttackBuffToTheOwnersTimeLeft()
		{
			Board.EncampmentInfo positive, negative;
			InGameController igc = CreateController(out positive, out negative);
			Unit unit = CreateUnitAt100Of1000Hp(igc);
			// The buff's time of 10000 outlasts the owner under its self damage, so the ability
			// has to shorten it.
			unit.unitAttack.addBuffData = new UnitBuff.BuffData(0, 10000, Player.ConnectionType.HOME);

			// Running time 3840 takes 1/64 of max HP 1000 a call: 15 now, 85 HP left lasts 5 more calls, 300.
			new UnitAbilitySelfDamage(AbilityRecord.TestCreate(UnitAbilityMasterData.AbilityTimming.SPAWN,
				UnitAbilityMasterData.AbilityType.SELF_DAMAGE, 3840, 1), unit).SolveAbility(unit, igc);
			// 1000 / 64 = 15.625, taken as 15, so 100 - 15 = 85.
			Assert.Equal(85, unit.unitHelth.hp);
			// 3840 / 64 = 60 between calls, so the 5 further calls cover 300; the expected origin
			// time adds 50 on top of that.
			Assert.Equal(300 + 50, unit.unitAttack.addBuffData.originTime);
		}

		// A direct start of the InGame scene on the masters the test puts, as in
		// BoardTicksFillManaWhileAUseCardOrderWaitsForItsTick, with no views.
		static InGameController StartInGame(out GameObject go)
		{
			// The asset manager's private table is set to an empty ABTable, so asset lookups find
			// nothing instead of loading bundles.
			typeof(AssetManager).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(new GameObject("Root").AddComponent<AssetManager>(), new ABTable());
			OptionSettings.LoadOrCreateDefault();
			var scene = new GameObject("InGameScene").AddComponent<SceneRoot_InGame>();
			go = new GameObject("InGameController");
			// The object stays inactive, so Unity does not run the controller's Start before its
			// fields are set.
			go.SetActive(false);
			var igc = go.AddComponent<InGameController>();
			Set(igc, "m_scene", scene);
			Set(igc, "m_viewManager", go.AddComponent<ViewManager>());
			Utility.SetupMyDeviceConnectionTypeSingle();
			igc.CreateMembers();
			igc.SetupQuestRecord(scene.GetQuestDetailRecord());
			igc.SetupBgSoundSet();
			// The same setup order as in BoardTicksFillManaWhileAUseCardOrderWaitsForItsTick,
			// ending with the players initialized with null decks and views.
			igc.board.InitializePlayer(igc, null, null, null, null);
			return igc;
		}

		[Fact]
		public void ForcedMovementBlowsAwayAndHitsEveryEnemyInRange()
		{
			// Put replaces the card and unit tables; unit 11 is then appended with AddData, so
			// both unit rows exist.
			Put(ServerDataPool.eDataType.CardMasterData, new CardMasterData { id = 10160, cost = 3, sortie_count = 1 });
			Put(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 10160 });
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 11, base_hp = 1000, target_team = (int)UnitMasterData.AttackTargetTeam.ENEMY, is_attack_ground = true, attack_priority_servant = 1 });
			// The discard drops the controller's GameObject, which this test does not use.
			InGameController igc = StartInGame(out _);

			UnitRecord record = UnitRecord.Create(11, CardMasterData.eRarity.NORMAL, 1);
			Unit owner = new NormalUnit(Player.ConnectionType.HOME, new F32Vector3(0f, 0f, 0f), record, new UnitArgBase(), igc);
			// A search range of 2 reaches both enemies, each 1 away from the owner.
			owner.unitAttack.attackRange = AttackRangeRecord.CreateSearchRange(2);
			// One enemy sits at +x and one at +z; the z of the 3D position shows as y in the 2D
			// move vector checked below.
			var right = new NormalUnit(Player.ConnectionType.VISITOR_1, new F32Vector3(1f, 0f, 0f), record, new UnitArgBase(), igc);
			var up = new NormalUnit(Player.ConnectionType.VISITOR_1, new F32Vector3(0f, 0f, 1f), record, new UnitArgBase(), igc);
			// Both enemies go into the visitor player's unit pool, where the HOME owner's ability
			// can find them as enemies.
			igc.board.GetVisitor1Player().unitPool.AddUnit(right);
			igc.board.GetVisitor1Player().unitPool.AddUnit(up);

			// Power 4, damage 100 when the interval of 60 has run out, as on this first call.
			new UnitAbilityForcedMovement(AbilityRecord.TestCreate(UnitAbilityMasterData.AbilityTimming.SPAWN,
				UnitAbilityMasterData.AbilityType.FORCED_MOVEMENT, 4, 100, 60), owner).SolveAbility(owner, igc);
			// The move vector is private and is read by reflection; a positive x or y means each
			// enemy is pushed away from the owner at the origin.
			var moveVector = typeof(UnitMove).GetField("m_moveVector", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(((F32Vector2)moveVector.GetValue(right.unitMove)).x > FFloat32.kZero);
			Assert.True(((F32Vector2)moveVector.GetValue(up.unitMove)).y > FFloat32.kZero);
			// Each enemy gets exactly one damage entry of 100.
			Assert.Equal(100, Assert.Single(right.unitHelth.damagePool.damageSortedList).damage);
			Assert.Equal(100, Assert.Single(up.unitHelth.damagePool.damageSortedList).damage);
		}

		[Fact]
		public void AShotDestroyedInFlightCancelsTheDamageItStandsFor()
		{
			Put(ServerDataPool.eDataType.CardMasterData, new CardMasterData { id = 10160, cost = 3, sortie_count = 1 });
			Put(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 10160 });
			// An archer whose shot (unit 12) is only shown: its damage is queued on the target at once.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 11, base_hp = 100, attack_base = 50,
				attack_type = (int)UnitMasterData.AttackKind.DIRECT, target_pattern = (int)UnitMasterData.UnitAttackTargetPuttern.SINGLE, generate_unit_id = 12 });
			// The shot unit 12 needs only its type and a move speed for MissileUnit to be built
			// from it.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 12, unit_type = (int)UnitMasterData.UnitType.SHOT, move_speed = 1 });
			InGameController igc = StartInGame(out GameObject go);

			UnitRecord record = UnitRecord.Create(11, CardMasterData.eRarity.NORMAL, 1);
			var archer = new NormalUnit(Player.ConnectionType.HOME, new F32Vector3(), record, new UnitArgBase(), igc);
			// The archer is given a UnitViewInfo in its private field, built on a UnitView added
			// to the controller's object, before it attacks.
			typeof(Unit).GetField("m_unitViewInfo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(archer,
				new UnitViewInfo(record, go.AddComponent<UnitView>(), null, archer, Player.ConnectionType.HOME, igc.viewManager, new UnitArgBase { initWithUI = false }));
			var target = new NormalUnit(Player.ConnectionType.VISITOR_1, new F32Vector3(2f, 0f, 0f), record, new UnitArgBase(), igc);
			archer.unitAttack.targetUnit = target;
			// The attack queues its damage on the target and leaves a spawn request for the shot
			// in the spawner's pool, which the next lines read.
			archer.unitAttack.Attack(archer, igc);

			// The shot as the spawner makes it; a warp of its target destroys it with its damage cancelled.
			var pool = (UnitSpawnPool)typeof(UnitSpawner).GetField("m_pool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(igc.spawner);
			// The request is taken as due at the current board time, so the shot is built directly
			// without running the spawner.
			UnitSpawnRequest request = pool.GetNextRequest(igc.time.boardTime);
			var shot = new MissileUnit(Player.ConnectionType.HOME, request.position, UnitRecord.Create(12, CardMasterData.eRarity.NORMAL, 1), request.unitArg, igc);
			// With isDamageCancel set, Die is expected to flag the entry it stands for on the
			// target as cancelled; the entry stays in the pool, flagged.
			shot.isDamageCancel = true;
			shot.Die(igc, null);
			Assert.True(Assert.Single(target.unitHelth.damagePool.damageSortedList).isCancel);
		}

		[Fact]
		public void WarpPutsTheFirstRingAQuarterUnitAroundTheOwner()
		{
			// The owner is null, since GetOffset is called on its own by reflection.
			var warp = new UnitAbilityWarp(AbilityRecord.TestCreate(UnitAbilityMasterData.AbilityTimming.SPAWN,
				UnitAbilityMasterData.AbilityType.WARP), null);
			var offset = typeof(UnitAbilityWarp).GetMethod("GetOffset", BindingFlags.NonPublic | BindingFlags.Instance);
			// The int ring index is boxed into the object array that Invoke takes; index 10 lands
			// half a unit out on +x.
			var first = (F32Vector2)offset.Invoke(warp, new object[] { 1 });
			var tenth = (F32Vector2)offset.Invoke(warp, new object[] { 10 });
			Assert.Equal(new[] { 0f, -0.25f }, new[] { first.x.FloatValue, first.y.FloatValue });
			Assert.Equal(new[] { 0.5f, 0f }, new[] { tenth.x.FloatValue, tenth.y.FloatValue });
		}

		/// <summary>
		/// Acos of a value above 1 is NaN, so the angle only comes out 0 if the cosine is kept
		/// within 1 before acos.
		/// </summary>
		[Fact]
		public void AngleOfAVectorToItselfIsZero()
		{
			// Here the cosine rounds to 1.0000001.
			Assert.Equal(0f, CalcVector.CalcVector2Angle(new Vector2(0.1f, 0.4f), new Vector2(0.1f, 0.4f)));
		}

		[Fact]
		public void PointOnASmallPolygonLiesOnItsEdge()
		{
			// A square 0.8 wide centred on the origin, with vertices clockwise from the top left.
			var square = new PolyRect2D(new[] { new F32Vector2(-0.4f, 0.4f), new F32Vector2(0.4f, 0.4f), new F32Vector2(0.4f, -0.4f), new F32Vector2(-0.4f, -0.4f) });
			// Angle zero points along +x, so the point on the edge is expected at x = 0.4,
			// compared to 3 decimals.
			F32Vector2 p = MathCollision.GetPointOnTheCircumference(square, FFloat32.kZero);
			Assert.Equal(0.4f, p.x.FloatValue, 3);
		}

		[Fact]
		public void BoardTicksFillManaWhileAUseCardOrderWaitsForItsTick()
		{
			Put(ServerDataPool.eDataType.CardMasterData, new CardMasterData { id = 10160, cost = 3, sortie_count = 1 });
			Put(ServerDataPool.eDataType.UnitMasterData, new UnitMasterData { id = 10160 });
			// The starting mana is read from the constant table as the string "4".
			Put(ServerDataPool.eDataType.ConstantMasterData, new ConstantMasterData { key = "mana_start_value", value = "4" });
			// An empty asset table, as the local server gives: no asset bundles, so no prefabs.
			typeof(AssetManager).GetField("m_table", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(new GameObject("Root").AddComponent<AssetManager>(), new ABTable());
			OptionSettings.LoadOrCreateDefault();

			// A direct start of the InGame scene: no user data, so both decks come from the quest's wave.
			var scene = new GameObject("InGameScene").AddComponent<SceneRoot_InGame>();
			var go = new GameObject("InGameController");
			go.SetActive(false);
			var igc = go.AddComponent<InGameController>();
			var views = go.AddComponent<ViewManager>();
			// It stays inactive, as its Start needs the whole scene (the lord outline switchers...): what Start takes
			// from the scene is set here, with the views the tick writes to each frame.
			Set(igc, "m_scene", scene);
			Set(igc, "m_viewManager", views);
			Set(views, "m_timerView", go.AddComponent<TimerView>());
			Set(views, "m_countDown", go.AddComponent<CountDownView>());
			// The cut-in manager is set up with a display that has a centre movie attacher, and
			// with a wave index view.
			var cutins = go.AddComponent<CutinDisplayView>();
			Set(cutins, "m_cutinCenter", go.AddComponent<MovieAttacher>());
			Utility.SetupMyDeviceConnectionTypeSingle();
			igc.CreateMembers();
			igc.SetupQuestRecord(scene.GetQuestDetailRecord());
			igc.SetupBgSoundSet();
			igc.board.InitializePlayer(igc, null, null, null, null);
			igc.cutinManager.InitializeCutinManager(cutins, go.AddComponent<WaveIndexView>());
			// Board.InitializeRiver spawns the bridges as units, each with a UnitView prefab: a river without them.
			Set(igc.board, "m_river", new River());
			// The rule is set up after the river is replaced and the players exist.
			igc.SetupRule();
			Player home = igc.board.GetHomePlayer();
			// The starting mana of 4 holds before any tick has run.
			Assert.Equal(4f, home.mana.manaValue.FloatValue);

			// A HOME order with arguments 0, 0 and -2000, timed for the next user command
			// processing time; it waits in the order manager for its tick.
			igc.SendUseCardOrder((int)Player.ConnectionType.HOME, 0, 0, -2000, igc.time.GetUserCommandProcTime());
			// The scene is ready and the battle is on: each frame runs the controller's Update in InGameStateGame.
			Set(scene, "m_ready", true);
			Set(igc, "m_state", new InGameStateGame());
			var update = typeof(InGameController).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
			// At most 600 frames, stopping once board time reaches 1000; each frame steps the
			// frame loop and then calls the private Update.
			for (int i = 0; i < 600 && igc.time.boardTime.milliSec < 1000; i++)
			{
				FrameLoop.Step();
				update.Invoke(igc, null);
			}

			// The loop stops at 1020, the first board time at or past 1000, which is 17 ticks of
			// 60.
			Assert.Equal(1020, igc.time.boardTime.milliSec);
			// 17 ticks of 0.06 seconds each add 17 × 0.06 × MANA_PER_SEC to the starting 4; the
			// pending use card order has not spent any of it.
			Assert.Equal(4f + 17 * 0.06f * Scramble.GameDefines.MANA_PER_SEC, home.mana.manaValue.FloatValue, 2);
			// The use card order is still queued, so it has not run.
			Assert.Equal(OrderType.USE_CARD, igc.orderManager.GetNextOrder(new BoardTime(1060)).orderType);
		}
	}
}
