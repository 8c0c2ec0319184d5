/*
 * Tests screen and menu rules by calling them on a few GameObjects whose private fields are set
 * through Set, or on private methods reached through Call. Tests share the ServerDataPool tables,
 * HttpManager, the asset table and static instances, so each clears or sets what it reads, and the
 * frame loop is reset around each test. RequestsOf captures what an action sends over HTTP by
 * stepping frames until a loopback listener gets its first request. StoryModel fills the story
 * tables that the story tests clear in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.AB;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Common;
using Scramble.Game.Gacha;
using Scramble.Game.Gacha.Top;
using Scramble.Game.Home;
using Scramble.Game.Home.StoryView;
using Scramble.Game.Home.Trophy;
using Scramble.Game.ItemTrade;
using Scramble.Game.World;
using Scramble.Game.World.Common;
using Scramble.Game.World.Common.Skip;
using Scramble.Game.World.EventQuest;
using Scramble.Game.Master;
using Scramble.Game.Result;
using Scramble.Game.TalkEngine;
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Display;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Screens
{
	// The screens' own rules. Their views are prefab content, so each test builds only the objects
	// the rule's method touches and sets its serialized fields as the prefab would.
	[Collection("Engine")]
	public class ScreenTests : IDisposable
	{
		public ScreenTests() { FrameLoop.Reset(); }

		public void Dispose() { FrameLoop.Reset(); }

		/// <summary>
		/// Instance members of any visibility.
		/// </summary>
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Walks from the runtime type up through its base types, because DeclaredOnly finds only
		/// the fields a type declares itself; this reaches private fields of base classes. A name
		/// found on no type throws MissingFieldException.
		/// </summary>
		static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>
		/// Invokes a method of any visibility by name and rethrows the exception the method itself
		/// threw, so Assert.Throws sees the real type rather than TargetInvocationException.
		/// GetMethod by name throws AmbiguousMatchException if overloads share the name.
		/// </summary>
		static object Call(object target, string method, params object[] args)
		{
			try { return target.GetType().GetMethod(method, Any).Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>
		/// A new GameObject with one component, placed under the parent without keeping its world
		/// position when a parent is given.
		/// </summary>
		static T Add<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// A button switch with On and Off buttons as children, set into its two button fields.
		/// </summary>
		static MenuParts_ButtonSwitch Switch()
		{
			var s = Add<MenuParts_ButtonSwitch>("Switch");
			Set(s, "m_onButton", Add<Button>("On", s.transform));
			Set(s, "m_offButton", Add<Button>("Off", s.transform));
			return s;
		}

		[Fact]
		public void ShopReplyFillsThePassList()
		{
			// The reply holds two passes and an empty items list.
			var reply = JsonUtility.FromJson<ShopInformationResponse>("{\"premium_shops\":{\"passes\":[{\"id\":7},{\"id\":9}],\"items\":[]}}");

			// Execute stores the reply's data into the pool.
			reply.Execute();

			// As ShopScrollMonthlyPath, Dialog_GachaPassportShop and Dialog_NotItem read it.
			var passes = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPassData).GetDataAll<ShopGachaPassportData>();
			// Ids are sorted before comparing, so the order the pool keeps does not matter.
			Assert.Equal(new[] { 7, 9 }, passes.Select(p => p.id).OrderBy(id => id));
		}

		[Fact]
		public void PassShopLoadAsksForTheShop()
		{
			// ShopPassData is filled by the shop information reply (ShopReplyFillsThePassList).
			var requests = RequestsOf(() => Add<Dialog_GachaPassportShop>("Dialog_GachaPassportShop").Open());

			// Opening the dialog starts a shop request; RequestsOf returns at the first request,
			// and the path is the part before the space.
			Assert.Equal("/api/shops/get_shop", requests.Single().Split(' ')[0]);
		}

		[Fact]
		public void TradeTapActsOnTheProductAtItsOrderedPosition()
		{
			// AlertMessage is found under the Root scene by its path.
			var root = new GameObject("Root");
			// RootTrans makes the alert reachable under
			// Root/UIRoot/OverlayCanvas/AlertMessage(Canvas).
			Main.RootTrans = root.transform;
			var alert = Add<AlertMessage>("AlertMessage", Add<RectTransform>("AlertMessage(Canvas)", Add<RectTransform>("OverlayCanvas", Add<RectTransform>("UIRoot", root.transform))));
			var text = Add<Text>("Text", alert.transform);
			Set(alert, "m_AlertText", text);

			// Event banners (tab 1) listed out of order; the first by order is the second here, and
			// its first product by order is its second, the only one sold out.
			Func<int, ShopExchangeProductData> owned = order => new ShopExchangeProductData { order = order, is_user_owend = 1 };
			var later = new ShopExchangeData { shop_type = (int)eShopType.Event, order = 2, shop_exchange_products = new[] { owned(1), owned(2) } };
			var first = new ShopExchangeData { shop_type = (int)eShopType.Event, order = 1, shop_exchange_products = new[] { owned(2), new ShopExchangeProductData { order = 1, is_sold_out = 1 } } };
			var trade = Add<ItemTradeViewController>("ItemTrade");
			// The data is given out of order: the shop with order 2 comes before the one with
			// order 1.
			Set(trade, "m_dataModel", new[] { later, first });
			// The tab index is set through the property's setter found by reflection.
			trade.GetType().GetProperty("currentTabIndex").SetValue(trade, 1);

			// The row at position 0, as ItemTradeContantsContainer hands it to its button.
			Call(trade, "OpenTradeItem", 0);

			Assert.Equal("すでに交換済みです", text.text);
		}

		[Fact]
		public void TheTradePopupOpenedAgainSwitchesTabsAndGoesBackFromABanner()
		{
			var trade = Add<ItemTradeViewController>("ItemTrade");
			Set(trade, "m_canvas", Add<Canvas>("Canvas", trade.transform));
			var anim = Add<PopupAnim>("Anim", trade.transform);
			anim.animType = PopupAnim.AnimType.scale_normal;
			Set(trade, "m_popupAnime", anim);
			Set(trade, "m_bg", Add<Image>("Bg", trade.transform));
			Set(trade, "m_bgImages", new Sprite[2]);
			var back = Add<Button>("Back", trade.transform);
			Set(trade, "m_backButton", back);
			Set(trade, "m_helpButton", Add<Button>("Help", trade.transform));
			var tabs = new[] { Add<ItemTradeTabView>("Tab0"), Add<ItemTradeTabView>("Tab1") };
			foreach (var tab in tabs) Set(tab, "m_button", Switch());
			Set(trade, "m_tabObjects", tabs);
			// closing counts calls of the close callback passed to Setup.
			int closing = 0;
			// Setup returns a routine, and each check of the RunUntil condition advances it by one
			// step; opened reports whether it ended within 120 frames.
			Func<bool> opened = () => { var open = trade.Setup(new ShopExchangeData[0], null, eTabType.Normal, () => closing++); return FrameLoop.RunUntil(() => !open.MoveNext(), 120); };
			Assert.True(opened());
			back.onClick.Invoke();
			// Waits up to 120 frames for the popup to report it has closed.
			Assert.True(FrameLoop.RunUntil(() => trade.isColsed, 120));
			// The same object is opened a second time.
			Assert.True(opened());

			Call(trade, "OnChangeTab", 1);
			// Tab 1's first banner is opened, so the next back press has a banner to close.
			Call(trade, "OpenBannerItem", 0);
			// closing is already 1 from the first back press, and this press must leave it at 1.
			back.onClick.Invoke();

			// Back from a banner closes the banner only, not the popup a second time.
			Assert.Equal(1, closing);
		}

		[Fact]
		public void EventGachaIdOpensTheEventTab()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GachaData);
			// Each gacha gets one detail row; gacha 1 has event id 0 and gacha 2 has event id 5.
			Func<int, int, GachaMasterData> gacha = (id, eventId) => new GachaMasterData { id = id, event_id = eventId, card_gacha_details = new[] { new GachaDetailData() } };
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.GachaData, new[] { gacha(1, 0), gacha(2, 5) });
			var tab = Add<GachaTab>("Tab");
			Set(tab, "m_eventBtn", Switch());
			Set(tab, "m_premiumBtn", Switch());
			Set(tab, "m_ticketBtn", Switch());
			var menu = Add<Menu_Gacha>("Menu_Gacha");
			Set(menu, "m_tab", tab);
			var eventPage = Add<GachaPage>("Event");
			Set(menu, "m_eventPage", eventPage);
			Set(menu, "m_premiumPage", Add<GachaPage>("Premium"));
			Set(menu, "m_ticketPage", Add<GachaTicketPage>("Ticket"));

			// The page's carousel is scene content: the page's own setup stops there, after the
			// tab is chosen and its page shown.
			Assert.Throws<NullReferenceException>(() => menu.Setup(2, null));

			// Gacha 2 carries event id 5, and Setup(2, ...) is expected to pick the Event tab.
			Assert.Equal(GachaTab.eTab.Event, tab.nowTab);
			// Checks activeSelf, the page object's own flag, not whether its parents are active.
			Assert.True(eventPage.gameObject.activeSelf);
		}

		[Fact]
		public void GiftReceiptSummaryAddsAPlainRewardOnlyOnce()
		{
			// What Menu_GiftBox shows after a claim: two boosted gold rewards stay apart, and the plain
			// gold after the item is added to the first of them only.
			int gold = (int)RewardMasterData.eRewardType.Gold;
			// The first two gold rewards are boosted, the third row is an item, and the last gold
			// is plain.
			var received = new[] {
				new TreasureBoxData { type = gold, quantity = 100, is_reward_up = true },
				new TreasureBoxData { type = gold, quantity = 50, is_reward_up = true },
				new TreasureBoxData { type = (int)RewardMasterData.eRewardType.Item, master_id = 7, quantity = 1 },
				new TreasureBoxData { type = gold, quantity = 10 } };

			var summary = TreasureBoxData.GetSummaryData(received);

			// 100 + 10 = 110 for the first boosted gold, 50 for the second, and 1 for the item;
			// the plain 10 makes no entry of its own.
			Assert.Equal(new[] { 110, 50, 1 }, summary.Select(d => d.quantity));
		}

		[Fact]
		public void AllReceiveClaimsThePagesMissions()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.TrophyUserData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.TrophyUserData, new[] { new TrophyUserData { trophy_id = 3, title = "t3" }, new TrophyUserData { trophy_id = 5, title = "t5" } });
			var daily = Add<MenuParts_TrophyDailyProgress>("Daily");
			Set(daily, "m_receiveBtn", Switch());
			var scroll = Add<ScrollRect>("Scroll").gameObject.AddComponent<MenuParts_TrophyScrollView>();
			// The daily progress part goes into the scroll view's list_skip_Object.
			scroll.list_skip_Object.Add(daily.gameObject);
			var trophy = Add<Menu_Trophy>("Menu_Trophy");
			Set(trophy, "m_scrollView", scroll);
			// The ids Reload keeps for the page: its missions whose count is reached.
			Set(trophy, "m_nowPageIds", new List<int> { 3, 5 });

			// The AllReceive click is expected to send every id in m_nowPageIds in a single
			// request.
			var requests = RequestsOf(() => Call(trophy, "OnClickBtn", MenuParts_GiftTrophy_Button.eButton.AllReceive));

			// The body lists the ids in page order as a JSON array.
			Assert.Equal(new[] { "/api/user_trophies/receive_reward {\"trophy_ids\":[3,5]}" }, requests);
		}

		// Runs start against a server on this machine, with the loading overlay that a request puts under the dialog root,
		// until the first request comes; gives the requests as path and body.
		static List<string> RequestsOf(Action start)
		{
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			var requests = new List<string>();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				// Only one BeginGetContext is made, so only the first request is answered and
				// recorded.
				listener.BeginGetContext(r =>
				{
					var context = listener.EndGetContext(r);
					lock (requests) requests.Add(context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
					context.Response.Close();
				}, null);
				// Points both URLs at this listener, replacing any base URL an earlier test set.
				ServerURL.SetBaseURL(new ServerURL("test", url, url, false, "127.0.0.1", 0, "127.0.0.1", false));
				var http = Add<HttpManager>("HttpManager");
				http.SetHttpHeader(new ScrambleHttpHeader());
				http.SetHttpErrorHandler(new ScrambleHttpErrorHandler());

				Add<DialogManager>("DialogManager");
				var dialogRoot = GameObject.CreatePrefab("DialogUIRoot");
				dialogRoot.AddComponent<RectTransform>();
				dialogRoot.AddComponent<CanvasScaler>();
				var uiRoot = dialogRoot.AddComponent<DialogUIRoot>();
				uiRoot.fadePanel = Add<RectTransform>("Fade", dialogRoot.transform).gameObject.AddComponent<CanvasGroup>();
				uiRoot.dialogBgPanel = Add<RectTransform>("Bg", dialogRoot.transform).gameObject.AddComponent<CanvasGroup>();
				// The dialog root is registered under DialogManager's prefab path, so it can be
				// found by that path.
				Resources.Register(DialogManager.Prefab_Path_DialogUIRoot, dialogRoot);
				var loading = Add<Menu_NowLoading>("Menu_NowLoading");
				Set(loading, "m_nowLoading", new GameObject("NowLoading"));
				Set(loading, "m_connecting", new GameObject("Connecting"));
				Set(loading, "m_connectingImage", Add<CanvasGroup>("ConnectingImage"));

				start();
				// Up to 600 frames with 16 ms sleeps, about 10 seconds, ending at the first
				// request.
				for (int i = 0; i < 600 && requests.Count == 0; i++) { FrameLoop.Step(); System.Threading.Thread.Sleep(16); }
				// A copy is taken under the lock, because the callback runs on another thread.
				lock (requests) return new List<string>(requests);
			}
		}

		[Fact]
		public void AGiftReplyCountsATrophyNotYetCachedThatItClears()
		{
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.TrophyUserData);
			// Trophy 3 is cached as completed; trophy 9 is not cached at all.
			pool.AddData(ServerDataPool.eDataType.TrophyUserData, new[] { new TrophyUserData { trophy_id = 3, status = "completed" } });
			pool.Clear(ServerDataPool.eDataType.TrophyCompletedCountData);
			// Five missions are counted before the reply.
			pool.AddData(ServerDataPool.eDataType.TrophyCompletedCountData, new TrophyCompletedCountData { mission_count = 5 });
			var reply = JsonUtility.FromJson<UserGiftReceivedResponse>("{\"user\":{\"id\":3},\"updated_user_trophies\":[{\"trophy_id\":9,\"status\":\"completed\"}]}");

			// The reply reports trophy 9 as completed.
			reply.Execute();

			// Trophy 9 was not cached, so it adds one: 5 + 1.
			Assert.Equal(6, TrophyCompletedCountData.GetMissionCount());
			// Trophy 9 is searched under the field name "trophyId".
			Assert.NotNull(pool.GetList(ServerDataPool.eDataType.TrophyUserData).Search("trophyId", 9));
		}

		[Fact]
		public void ATrophyRowIsFoundByItsId()
		{
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.TrophyUserData);
			pool.AddData(ServerDataPool.eDataType.TrophyUserData, new[] { new TrophyUserData { trophy_id = 3 }, new TrophyUserData { trophy_id = 5 } });

			// Searching "id" for 1 is expected to give the second row, trophy 5.
			var row = pool.GetList(ServerDataPool.eDataType.TrophyUserData).Search("id", 1) as TrophyUserData;

			// The null-conditional access turns a missing row into a failed equality instead of a
			// NullReferenceException.
			Assert.Equal(5, row?.trophy_id);
		}

		static LoginBonusIconNode DayNode()
		{
			// A day node with its day text, item name, got mark and item icon set.
			var node = Add<LoginBonusIconNode>("Day");
			Set(node, "m_DayText", Add<Text>("DayText", node.transform));
			Set(node, "m_BonusItemName", Add<Text>("Name", node.transform));
			Set(node, "m_GetImage", Add<Image>("Get", node.transform));
			var icon = Add<MenuParts_ItemIcon>("Icon", node.transform);
			// The card view stays unused for a reward with no master entry.
			var card = new GameObject("Card");
			card.SetActive(false);
			Set(icon, "m_CardView", card.AddComponent<Scramble.Game.Common.Card.CardView>());
			Set(icon, "m_IconImage", Add<Image>("IconImage", icon.transform));
			Set(icon, "m_QuantityObject", new GameObject("Quantity"));
			Set(node, "m_ItemIcon", icon);
			return node;
		}

		[Fact]
		public void TheSecondWeekOfATenDayBonusShowsItsThreeDays()
		{
			var bonus = Add<LoginBonus>("LoginBonus");
			// Ten days without looping, with one reward row per day, counts 1 to 10.
			Set(bonus, "m_LoginBonusMaster", new LoginBonusMasterData { is_loop = false, max_count = 10 });
			Set(bonus, "m_LoginBonusTableMaster", Enumerable.Range(1, 10).Select(day => new LoginBonusRewardTableMasterData { count = day }).ToArray());
			Set(bonus, "m_WeekButtons", new[] { Switch(), Switch() });
			// Seven day nodes, one per day of a week page.
			var nodes = Enumerable.Range(0, 7).Select(i => DayNode()).ToArray();
			Set(bonus, "m_DayBonusNodes", nodes);

			// Week index 1 is the second week, days 8 to 14, of which only 8, 9 and 10 exist.
			bonus.OnPushWeekButton(1);

			Assert.Equal(new[] { "8", "9", "10" }, nodes.Take(3).Select(n => ((Text)typeof(LoginBonusIconNode).GetField("m_DayText", Any).GetValue(n)).text));
			// The four nodes past day 10 are hidden.
			Assert.Equal(new[] { true, true, true, false, false, false, false }, nodes.Select(n => n.gameObject.activeSelf));
		}

		[Fact]
		public void TheRewardPopupSkippedWhileOpeningClosesOnceOnItsButton()
		{
			var item = Add<MenuParts_ResultQuestItem>("Item");
			var popup = Add<PopupAnim>("Popup", item.transform);
			popup.animType = PopupAnim.AnimType.scale_normal;
			var close = Add<Button>("Close", item.transform);
			Set(item, "m_popupAnim", popup);
			Set(item, "m_closeBtn", close);
			// An empty item list, so the popup holds no icons.
			Set(item, "m_itemList", new List<MenuParts_ResultItemIcon>());
			int ended = 0;

			// Skip tapped twice while the popup opens, then the close button.
			item.StartOpenAnim(() => ended++);
			item.Skip();
			item.Skip();
			close.onClick.Invoke();

			// ended counts calls of the callback given to StartOpenAnim; 1 means neither skip nor
			// the close ran it a second time.
			Assert.Equal(1, ended);
		}

		[Fact]
		public void AScenarioWithAnOpenResourceTagOnlyStillLoads()
		{
			// The scenario text has a #res line with no closing tag before its Message call.
			var pool = TalkEngineDataPool.Create("#res\nMessage('Hello');\n", "", "");

			// Loading is expected to produce a script list rather than fail.
			Assert.NotNull(pool.scriptDataList);
		}

		[Fact]
		public void PlainTextStartingWithATagNameIsShownAsText()
		{
			// "<br>brown fox" splits into the tag "br" and the text "brown fox".
			Assert.IsType<Scramble.Game.TalkEngine.Tag.NotTag>(TagFactory.GetTag("brown fox"));
		}

		[Fact]
		public void ALineFeedInsideAColourKeepsTheTextWhole()
		{
			var go = new GameObject("Message");
			// Built inactive, so the text field is set before the component's Awake and OnEnable
			// run on activation.
			go.SetActive(false);
			var message = go.AddComponent<MessageDisplay>();
			var body = Add<Text>("Body", go.transform);
			Set(message, "m_bodyText", body);
			go.SetActive(true);
			// As TextManager runs the tags of "<color:red>ab<br>c".
			var chunks = new Func<string>[] { () => { message.changeColor("red"); return ""; }, () => "ab", () => { message.AddLineFeed(); return ""; }, () => "c", () => null };
			int next = 0;
			bool finished = false;

			// Each call pulls one chunk: the colour and line feed act through side effects and
			// return empty strings, and null ends the message.
			message.StartMessage(() => chunks[next++](), () => finished = true);
			// Waits up to 120 frames for the finish callback.
			Assert.True(FrameLoop.RunUntil(() => finished, 120));

			// The colour tag wraps all the text, line feed included, and is closed once at the
			// end.
			Assert.Equal("<color=red>ab\nc</color>", body.text);
		}

		[Fact]
		public void AScriptPivotReadsTheSameOnADeviceWithDecimalCommas()
		{
			var culture = CultureInfo.CurrentCulture;
			// Under de-DE a culture-sensitive parse reads "0.5" as 5, so an expected 0.5 shows the
			// decimal point is read the same way on any device.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				// As FrontImageCommand reads its pivot.
				Assert.Equal(0.5f, TalkEngineUtility.ToFloat("0.5", 1f));
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void AFadeOutWaitIsReadInMilliseconds()
		{
			// FadeOut(duration ms, colour, wait ms), as FadeIn reads them.
			var fadeOut = new Scramble.Game.TalkEngine.Command.FadeOutCommand();
			// The third argument, 800, is expected to be stored in seconds as 0.8.
			fadeOut.SetData(new ScriptData("FadeOut(500,#000000,800)"));

			Assert.Equal(0.8f, (float)typeof(Scramble.Game.TalkEngine.Command.FadeOutCommand).GetField("m_waitTimeSec", Any).GetValue(fadeOut));
		}

		[Fact]
		public void AChallengeOpenAtAllTimesShowsTheOpenText()
		{
			var plate = Add<Scramble.Game.Battle.Tournament.TournamentChallengePlate>("ChallengePlate");
			var opened = new GameObject("Opened");
			var closed = new GameObject("Closed");
			Set(plate, "m_openedTextObject", opened);
			Set(plate, "m_closedTextObject", closed);
			var openTime = Add<Text>("OpenTime", plate.transform);
			Set(plate, "m_openTimeText", openTime);
			Set(plate, "m_closeTimeText", Add<Text>("CloseTime", plate.transform));

			// The first battle has no schedules, so its banner reports none to the plate.
			Call(plate, "UpdateScheduleUI");

			// With no schedule, the open text object shows, the closed one is hidden, and the open
			// time text is left empty.
			Assert.True(opened.activeSelf);
			Assert.False(closed.activeSelf);
			Assert.Equal("", openTime.text);
		}

		[Fact]
		public void AQuestNodeWithNoCampaignPriceShowsTheBoxCosts()
		{
			var node = Add<MenuParts_QuestNode>("QuestNode");
			var cost = Add<Text>("Cost", node.transform);
			Set(node, "m_openCostText", cost);

			// Every box of the campaign list at zero: none has a campaign price.
			Call(node, "SetOpenCost", new[] { new TreasureBoxMasterData { open_cost = 10 }, new TreasureBoxMasterData { open_cost = 20 } }, new[] { 0, 0 });

			// Box costs 10 and 20 with campaign prices of 0 each; the text is the range from the
			// lowest to the highest cost, joined by a full-width tilde.
			Assert.Equal("10～20", cost.text);
		}

		[Fact]
		public void AnEventPageShowsItsTimeInTheTemplate()
		{
			var page = Add<Menu_EventQuestPage>("EventPage");
			var texts = new[] { Add<Text>("Time0", page.transform), Add<Text>("Time1", page.transform) };
			Set(page, "m_timeText", texts);
			// Three days from now, as Unix seconds in an int.
			var closedAt = (int)DateTimeOffset.UtcNow.AddDays(3).ToUnixTimeSeconds();

			Call(page, "SetTime", new EventQuestClusterData { closed_at = closedAt });

			// The expected text uses the same LeftTimeString call, so the test checks the template
			// and that each time text gets it, not the time format.
			var expected = "終了まであと" + RealTimeManager.LeftTimeString((ulong)closedAt, false);
			Assert.Equal(new[] { expected, expected }, texts.Select(t => t.text));
		}

		[Fact]
		public void AHardUnlockNamesTheDifficulty()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChapterMasterData);
			// Chapter 4's name does not appear in the expected message.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChapterMasterData, new[] { new ChapterMasterData { id = 4, name = "第四章" } });
			var popup = Add<WorldPopup>("WorldPopup");
			Set(popup, "m_popupAnim", Add<PopupAnim>("Anim", popup.transform));
			Set(popup, "m_closeBtn", Switch());
			var text = Add<Text>("Text", popup.transform);
			Set(popup, "m_text", text);

			popup.Setup_StoryQuestDifficulty(4, QuestDetailMasterData.eDifficulty.Hard);

			Assert.Equal("難易度ハードがアンロックされました。", text.text);
		}

		[Fact]
		public void AChapterOrQuestUnlockNamesItsOrderAndName()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ChapterMasterData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ChapterMasterData, new[] { new ChapterMasterData { id = 4, order_text = "第4章", name = "旅立ち" } });
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.QuestMasterData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.QuestMasterData, new[] { new QuestMasterData { id = 7, order_text = "4-1", name = "森へ" } });
			var popup = Add<WorldPopup>("WorldPopup");
			Set(popup, "m_popupAnim", Add<PopupAnim>("Anim", popup.transform));
			Set(popup, "m_closeBtn", Switch());
			var text = Add<Text>("Text", popup.transform);
			Set(popup, "m_text", text);

			popup.Setup_Chapter(4);
			// The message is followed by a blank line, then the order text and the name in corner
			// brackets.
			Assert.Equal("このエリアに新章が追加されました。\n\n第4章「旅立ち」", text.text);
			// The same popup is reused, and its text is replaced rather than appended to.
			popup.Setup_StoryQuest(7);
			Assert.Equal("この章に新たなクエストが追加されました。\n\n4-1「森へ」", text.text);
		}

		[Fact]
		public void ASecondSkipResultThatFitsInTheViewPlaysItsOpening()
		{
			// What the opening and the list reach: the asset table, the loading overlay with its
			// fade, and the header (no user yet, so its reload does nothing).
			typeof(AssetManager).GetField("m_table", Any).SetValue(Add<AssetManager>("AssetManager"), new ABTable());
			// The asset table and the static FadeManager and Menu_Header instances are set through
			// private fields by reflection.
			var fade = Add<CanvasGroup>("Fade");
			fade.gameObject.AddComponent<YTweenCanvasGroupAlpha>();
			typeof(FadeManager).GetField("m_inst", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, fade.gameObject.AddComponent<FadeManager>());
			var loading = Add<Menu_NowLoading>("Menu_NowLoading");
			Set(loading, "m_connecting", new GameObject("Connecting"));
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.UserData);
			var headerObj = new GameObject("Menu_Header");
			// Inactive, so Menu_Header's Awake does not run before its field and static instance
			// are set.
			headerObj.SetActive(false);
			var header = headerObj.AddComponent<Menu_Header>();
			Set(header, "m_Header", Add<MenuParts_Header>("Header", headerObj.transform));
			typeof(Menu_Header).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, header);

			// A result box holding one reward icon, and a view tall enough for several boxes.
			var icon = GameObject.CreatePrefab("Icon").AddComponent<MenuParts_SkipResultItemIcon>();
			// The reward icon template with its name text, animator, particle object and item
			// icon.
			Set(icon, "m_nameText", Add<Text>("Name", icon.transform));
			Set(icon, "m_animator", Add<Animator>("Animator", icon.transform));
			Set(icon, "m_particleObj", Add<RectTransform>("Particle", icon.transform).gameObject);
			var item = Add<MenuParts_ItemIcon>("Item", icon.transform);
			var card = new GameObject("Card");
			card.SetActive(false);
			Set(item, "m_CardView", card.AddComponent<Scramble.Game.Common.Card.CardView>());
			Set(item, "m_IconImage", Add<Image>("IconImage", item.transform));
			Set(item, "m_QuantityObject", new GameObject("Quantity"));
			Set(icon, "m_item", item);
			var box = GameObject.CreatePrefab("Box").AddComponent<RectTransform>();
			var node = box.gameObject.AddComponent<QuestSkipResultNode>();
			Set(node, "m_trans", box);
			Set(node, "m_parentTrans", box);
			Set(node, "m_remunerationCountText", Add<Text>("Count", box));
			Set(node, "m_titleAnime", box.gameObject.AddComponent<Animation>());
			Set(node, "m_itemIconPrefab", icon);
			var root = new GameObject("Result", typeof(RectTransform));
			root.SetActive(false);
			var scrollRect = root.AddComponent<ScrollRect>();
			scrollRect.viewport = Add<RectTransform>("Viewport", root.transform);
			// A 600 × 3000 viewport, tall enough that a single box fits without scrolling.
			scrollRect.viewport.sizeDelta = new Vector2(600f, 3000f);
			scrollRect.content = Add<RectTransform>("Content", scrollRect.viewport);
			var list = root.AddComponent<SkipResultScrollView>();
			list.prefab = box.gameObject;
			Set(list, "m_maskObj", new GameObject("Mask"));
			root.SetActive(true);
			int itemType = (int)RewardMasterData.eRewardType.Equip;
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ItemSummaryData);
			// The reward type is Equip, and its summary row lets the type name resolve.
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.ItemSummaryData, new[] { new ItemSummariesMasterData { id = 1, item_type = itemType, item_type_name = "装備" } });
			Func<SkipTreasuresData[]> rewards = () => new[] { new SkipTreasuresData { type = itemType, master_id = 7, quantity = 1 } };
			// Steps up to 120 frames, stopping as soon as the list reports its animation ended.
			Action play = () => { for (int i = 0; i < 120 && !list.isEndAnimation; i++) FrameLoop.Step(); };
			list.InitializeList(rewards(), new SkipTreasureBoxData());
			play();
			Assert.True(list.isEndAnimation);

			// A re-skip: QuestSkipResult waits for the end flag before it frees its buttons.
			list.isEndAnimation = false;
			// A second box is added to the list that is already shown, and its animation must
			// still report its end.
			list.AddResultItem(rewards(), new SkipTreasureBoxData());
			play();

			Assert.True(list.isEndAnimation);
		}

		[Fact]
		public void ASoulShopCardGivenANewSaleShowsItsNewPercentage()
		{
			var node = Add<ShopCardNode>("Node");
			Set(node, "m_priceText", Add<Text>("Price", node.transform));
			var off = Add<Text>("PriceOff", node.transform);
			// The text starts as "n%OFF"; after the first sale writes 10, the second must still
			// yield 30, so the first write cannot use up the template.
			off.text = "n%OFF";
			Set(node, "m_priceOffText", off);
			Set(node, "m_saleObj", new GameObject("Sale"));
			Set(node, "m_materialIcon", Add<Image>("Icon", node.transform));
			// A single price of 100 for the card.
			Set(node, "m_priceList", new[] { new CardPricesData { price = 100 } });
			Set(node, "m_cardData", new ShopCardData());

			// As Init does for the first list, then again after a refresh.
			Call(node, "SetPrice", new ShopCardData { is_sale = true, bargain_percent = 10 });
			// Called once as for the first list, then again with a new sale percentage.
			Call(node, "SetPrice", new ShopCardData { is_sale = true, bargain_percent = 30 });

			Assert.Equal("30%OFF", off.text);
		}

		[Fact]
		public void ResettingTheGuildFormSendsTheEmblemItShows()
		{
			// The form and icon list sit under an inactive object, so their Awake and Start do not
			// run.
			var inactive = new GameObject("Inactive");
			inactive.SetActive(false);
			var form = Add<UIComponent_Guild_Create>("GuildCreate", inactive.transform);
			form.guildIconSelectViewRef = Add<GuildIconSelectListView>("IconList", inactive.transform);
			form.input_guildName = Add<InputField>("Name");
			form.input_pointLimit = Add<InputField>("PointLimit");
			form.input_guildDescption = Add<InputField>("Description");
			form.input_dropdown_guildType = Add<Dropdown>("Type");
			form.input_guildLocation = Add<Dropdown>("Location");
			form.input_needApply = Add<Toggle>("NeedApply");
			form.input_noNeedApply = Add<Toggle>("NoNeedApply");
			form.iconSelect = Add<ListItemGuildIconSelect>("Emblem");
			form.iconSelect.icon = Add<Image>("Icon");
			form.iconSelect.info = Add<Text>("Info");
			form.postData = new GuildsCreateRequestJob.ReqParam();
			var chosen = Add<ListItemGuildIconSelect>("Chosen");
			chosen.id = 5;
			// Emblem 5 is chosen first, so the reset has to move both the shown emblem and the
			// post data away from 5.
			form.OnIconSelect(chosen);

			form.ResetUserInput();

			// After the reset, the form shows emblem 1 and the request data carries the same id.
			Assert.Equal(1, form.iconSelect.id);
			Assert.Equal(1, form.postData.emblem_id);
		}

		[Fact]
		public void AReplayShownAgainKeepsOneCardInEachSlot()
		{
			// An empty asset table, so icon and card loads find nothing.
			typeof(AssetManager).GetField("m_table", Any).SetValue(Add<AssetManager>("Root"), new ABTable());
			var icon = Add<UserIcon>("UserIcon");
			Set(icon, "m_IconButton", Add<Norberex.UI.Button.CBOScale>("IconButton").gameObject.AddComponent<Button>());
			// One deck slot.
			var slot = new GameObject("Slot").transform;
			var info = new UIComponent_BattleReplay_PlayerInfoUI
			{
				img_battleResult = Add<Image>("Result"), img_userLord = Add<Image>("Lord"), img_guildEmblem = Add<Image>("Emblem"), userIcon = icon,
				txt_userName = Add<Text>("Name"), txt_userLevel = Add<Text>("Level"), txt_userLordLevel = Add<Text>("LordLevel"), txt_guildName = Add<Text>("Guild"), txt_trophyCount = Add<Text>("Trophy"),
				group_userGuild = new GameObject("GuildGroup"), group_userLordLevel = new GameObject("LordGroup"),
				deckCardViewParentList = new List<Transform> { slot },
			};
			var prefab = new GameObject("Card");
			// The card template is inactive; GetComponentsInChildren(true) still counts inactive
			// copies.
			prefab.SetActive(false);
			prefab.AddComponent<RectTransform>();
			var cardPrefab = prefab.AddComponent<Scramble.Game.Common.Card.CardView>();
			// A deck with no user cards.
			var history = new BattleHistoryData { user_deck_detail = new HistoryDeckDetailData { user_cards = new HistoryDeckDetailData.HistoryUserCardData[0] } };

			info.InitDataAndView(history, cardPrefab, 1, 1, "guild", null);
			// Called twice on the same slots, as when a replay is shown again; the second call
			// must not leave a second card.
			info.InitDataAndView(history, cardPrefab, 1, 1, "guild", null);
			// One frame, because Unity's Destroy takes effect only at the end of a frame.
			FrameLoop.Step();

			Assert.Single(slot.GetComponentsInChildren<Scramble.Game.Common.Card.CardView>(true));
		}

		/// <summary>
		/// Every table StoryModel fills; the story tests clear them all in finally.
		/// </summary>
		static readonly ServerDataPool.eDataType[] StoryTypes = {
			ServerDataPool.eDataType.WorldMasterData, ServerDataPool.eDataType.AreaMasterData, ServerDataPool.eDataType.ChapterMasterData,
			ServerDataPool.eDataType.QuestMasterData, ServerDataPool.eDataType.QuestDetailMasterData, ServerDataPool.eDataType.UserQuestDetailData,
			ServerDataPool.eDataType.EventQuestClusterData, ServerDataPool.eDataType.EventQuestMasterData,
			ServerDataPool.eDataType.EventQuestDetailMasterData, ServerDataPool.eDataType.UserEventQuestDetailData,
		};

		// The story view's model over world 1 and its area 1: the chapters (in area 1), the cleared quests {id, chapter} and
		// the cleared event quests {id, cluster}, each with a scenario and an epilogue.
		static StoryViewModel StoryModel(int[] chapters, int[][] quests, int[][] eventQuests)
		{
			var pool = ServerDataPool.Instance;
			foreach (var type in StoryTypes) pool.Clear(type);
			pool.AddData(ServerDataPool.eDataType.WorldMasterData, new WorldMasterData { id = 1 });
			pool.AddData(ServerDataPool.eDataType.AreaMasterData, new AreaMasterData { id = 1, world_id = 1, order_text = "1" });
			foreach (var c in chapters) pool.AddData(ServerDataPool.eDataType.ChapterMasterData, new ChapterMasterData { id = c, area_id = 1 });
			foreach (var q in quests)
			{
				// The quest, its detail and the user detail all share the quest's id.
				pool.AddData(ServerDataPool.eDataType.QuestMasterData, new QuestMasterData { id = q[0], chapter_id = q[1], order_text = "1", scenario_name = "q" + q[0], epilogue_name = "qe" + q[0] });
				pool.AddData(ServerDataPool.eDataType.QuestDetailMasterData, new QuestDetailMasterData { id = q[0], quest_id = q[0] });
				pool.AddData(ServerDataPool.eDataType.UserQuestDetailData, new UserQuestDetailData { id = q[0], quest_detail_id = q[0] });
			}
			foreach (var e in eventQuests)
			{
				pool.AddData(ServerDataPool.eDataType.EventQuestClusterData, new EventQuestClusterData { id = e[1] });
				// Each event quest links to cluster e[1], and its detail id equals its own id.
				pool.AddData(ServerDataPool.eDataType.EventQuestMasterData, new EventQuestMasterData { id = e[0], event_quest_cluster_id = e[1], event_quest_detail_id = e[0], scenario_name = "e" + e[0], epilogue_name = "ee" + e[0] });
				pool.AddData(ServerDataPool.eDataType.EventQuestDetailMasterData, new EventQuestDetailMasterData { id = e[0] });
				pool.AddData(ServerDataPool.eDataType.UserEventQuestDetailData, new UserEventQuestDetailData { id = e[0], event_quest_id = e[0] });
			}
			// The model is made after the tables are filled.
			return new StoryViewModel();
		}

		/// <summary>
		/// Ids in list order, with repeats dropped.
		/// </summary>
		static int[] Ids(List<StoryViewModel.Data> list) { return list.Select(d => d.id).Distinct().ToArray(); }

		// Back on Home from quest 21's scenario (the shortcut to its chapter 10, whose id quest 10 of chapter 20 shares), the
		// back button leads to area 1's chapters.
		[Fact]
		public void TheStoryShortcutEntersTheQuestsChapterEvenIfAQuestSharesItsId()
		{
			try
			{
				// Chapters 10 and 20; quest 10 belongs to chapter 20 and quest 21 to chapter 10.
				var model = StoryModel(new[] { 10, 20 }, new[] { new[] { 10, 20 }, new[] { 21, 10 } }, new int[0][]);
				// SetCurrent(10) must enter chapter 10 and list quest 21, not treat 10 as quest
				// 10.
				model.SetCurrent(10);
				Assert.Equal(new[] { 21 }, Ids(model.GetList(StoryViewModel.StoryHierarchy.Quest)));
				model.BackCurrent();
				// Back from the chapter's quests lists area 1's chapters, 10 and 20.
				Assert.Equal(new[] { 10, 20 }, Ids(model.GetList(StoryViewModel.StoryHierarchy.Chapter)));
			}
			finally { foreach (var type in StoryTypes) ServerDataPool.Instance.Clear(type); }
		}

		// Chapter 5 lists its own quest and event cluster 5 its own event quest, not each other's.
		[Fact]
		public void AChapterAndAnEventClusterOfOneIdListOnlyTheirOwnQuests()
		{
			try
			{
				// Chapter 5 holds quest 50, and event cluster 5 holds event quest 60.
				var model = StoryModel(new[] { 5 }, new[] { new[] { 50, 5 } }, new[] { new[] { 60, 5 } });
				model.SetCurrent(5);
				Assert.Equal(new[] { 50 }, Ids(model.GetList(StoryViewModel.StoryHierarchy.Quest)));
				model.UpdateData();
				// The event clusters sit under the model's dummy event area id.
				model.SetCurrent(model.GetList(StoryViewModel.StoryHierarchy.Area).Single(d => d.id == StoryViewModel.dummyEventAreaId));
				model.SetCurrent(model.GetList(StoryViewModel.StoryHierarchy.Chapter).Single());
				Assert.Equal(new[] { 60 }, Ids(model.GetList(StoryViewModel.StoryHierarchy.Quest)));
			}
			finally { foreach (var type in StoryTypes) ServerDataPool.Instance.Clear(type); }
		}

		// Back from event cluster 1, whose id is the world's, leads to the event area's clusters.
		[Fact]
		public void BackFromAnItemWithTheWorldsIdGoesUpToItsParent()
		{
			try
			{
				// Event cluster 1 shares world 1's id; chapter 5 holds quest 50.
				var model = StoryModel(new[] { 5 }, new[] { new[] { 50, 5 } }, new[] { new[] { 60, 1 } });
				model.SetCurrent(1);
				model.BackCurrent();
				// Back goes from the cluster up to the event area, whose list holds cluster 1.
				Assert.Equal(new[] { 1 }, Ids(model.GetList(StoryViewModel.StoryHierarchy.Chapter)));
			}
			finally { foreach (var type in StoryTypes) ServerDataPool.Instance.Clear(type); }
		}
	}
}
