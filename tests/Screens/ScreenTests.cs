using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Common;
using Scramble.Game.Gacha;
using Scramble.Game.Gacha.Top;
using Scramble.Game.Home;
using Scramble.Game.Home.Trophy;
using Scramble.Game.ItemTrade;
using Scramble.Game.Master;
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

		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		static object Call(object target, string method, params object[] args)
		{
			try { return target.GetType().GetMethod(method, Any).Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		static T Add<T>(string name, Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			return go.AddComponent<T>();
		}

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
			var reply = JsonUtility.FromJson<ShopInformationResponse>("{\"premium_shops\":{\"passes\":[{\"id\":7},{\"id\":9}],\"items\":[]}}");

			reply.Execute();

			// As ShopScrollMonthlyPath, Dialog_GachaPassportShop and Dialog_NotItem read it.
			var passes = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ShopPassData).GetDataAll<ShopGachaPassportData>();
			Assert.Equal(new[] { 7, 9 }, passes.Select(p => p.id).OrderBy(id => id));
		}

		[Fact]
		public void TradeTapActsOnTheProductAtItsOrderedPosition()
		{
			// AlertMessage is found under the Root scene by its path.
			var root = new GameObject("Root");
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
			Set(trade, "m_dataModel", new[] { later, first });
			trade.GetType().GetProperty("currentTabIndex").SetValue(trade, 1);

			// The row at position 0, as ItemTradeContantsContainer hands it to its button.
			Call(trade, "OpenTradeItem", 0);

			Assert.Equal("すでに交換済みです", text.text);
		}

		[Fact]
		public void EventGachaIdOpensTheEventTab()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.GachaData);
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

			Assert.Equal(GachaTab.eTab.Event, tab.nowTab);
			Assert.True(eventPage.gameObject.activeSelf);
		}

		[Fact]
		public void GiftReceiptSummaryAddsAPlainRewardOnlyOnce()
		{
			// What Menu_GiftBox shows after a claim: two boosted gold rewards stay apart, and the plain
			// gold after the item is added to the first of them only.
			int gold = (int)RewardMasterData.eRewardType.Gold;
			var received = new[] {
				new TreasureBoxData { type = gold, quantity = 100, is_reward_up = true },
				new TreasureBoxData { type = gold, quantity = 50, is_reward_up = true },
				new TreasureBoxData { type = (int)RewardMasterData.eRewardType.Item, master_id = 7, quantity = 1 },
				new TreasureBoxData { type = gold, quantity = 10 } };

			var summary = TreasureBoxData.GetSummaryData(received);

			Assert.Equal(new[] { 110, 50, 1 }, summary.Select(d => d.quantity));
		}

		[Fact]
		public void AllReceiveClaimsThePagesMissions()
		{
			// The claim request goes to a server on this machine.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			var requests = new List<string>();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				listener.BeginGetContext(r =>
				{
					var context = listener.EndGetContext(r);
					lock (requests) requests.Add(context.Request.Url.AbsolutePath + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
					context.Response.Close();
				}, null);
				ServerURL.SetBaseURL(new ServerURL("test", url, url, false, "127.0.0.1", 0, "127.0.0.1", false));
				var http = Add<HttpManager>("HttpManager");
				http.SetHttpHeader(new ScrambleHttpHeader());
				http.SetHttpErrorHandler(new ScrambleHttpErrorHandler());

				// The loading overlay goes under the dialog root while the claim runs.
				Add<DialogManager>("DialogManager");
				var dialogRoot = GameObject.CreatePrefab("DialogUIRoot");
				dialogRoot.AddComponent<RectTransform>();
				dialogRoot.AddComponent<CanvasScaler>();
				var uiRoot = dialogRoot.AddComponent<DialogUIRoot>();
				uiRoot.fadePanel = Add<RectTransform>("Fade", dialogRoot.transform).gameObject.AddComponent<CanvasGroup>();
				uiRoot.dialogBgPanel = Add<RectTransform>("Bg", dialogRoot.transform).gameObject.AddComponent<CanvasGroup>();
				Resources.Register(DialogManager.Prefab_Path_DialogUIRoot, dialogRoot);
				var loading = Add<Menu_NowLoading>("Menu_NowLoading");
				Set(loading, "m_nowLoading", new GameObject("NowLoading"));
				Set(loading, "m_connecting", new GameObject("Connecting"));
				Set(loading, "m_connectingImage", Add<CanvasGroup>("ConnectingImage"));

				ServerDataPool.Instance.Clear(ServerDataPool.eDataType.TrophyUserData);
				ServerDataPool.Instance.AddData(ServerDataPool.eDataType.TrophyUserData, new[] { new TrophyUserData { trophy_id = 3, title = "t3" }, new TrophyUserData { trophy_id = 5, title = "t5" } });
				var daily = Add<MenuParts_TrophyDailyProgress>("Daily");
				Set(daily, "m_receiveBtn", Switch());
				var scroll = Add<ScrollRect>("Scroll").gameObject.AddComponent<MenuParts_TrophyScrollView>();
				scroll.list_skip_Object.Add(daily.gameObject);
				var trophy = Add<Menu_Trophy>("Menu_Trophy");
				Set(trophy, "m_scrollView", scroll);
				// The ids Reload keeps for the page: its missions whose count is reached.
				Set(trophy, "m_nowPageIds", new List<int> { 3, 5 });

				Call(trophy, "OnClickBtn", MenuParts_GiftTrophy_Button.eButton.AllReceive);
				for (int i = 0; i < 600 && requests.Count == 0; i++) { FrameLoop.Step(); System.Threading.Thread.Sleep(16); }

				lock (requests) Assert.Equal(new[] { "/api/user_trophies/receive_reward {\"trophy_ids\":[3,5]}" }, requests);
			}
		}

		[Fact]
		public void AGiftReplyCountsATrophyNotYetCachedThatItClears()
		{
			var pool = ServerDataPool.Instance;
			pool.Clear(ServerDataPool.eDataType.TrophyUserData);
			pool.AddData(ServerDataPool.eDataType.TrophyUserData, new[] { new TrophyUserData { trophy_id = 3, status = "completed" } });
			pool.Clear(ServerDataPool.eDataType.TrophyCompletedCountData);
			pool.AddData(ServerDataPool.eDataType.TrophyCompletedCountData, new TrophyCompletedCountData { mission_count = 5 });
			var reply = JsonUtility.FromJson<UserGiftReceivedResponse>("{\"user\":{\"id\":3},\"updated_user_trophies\":[{\"trophy_id\":9,\"status\":\"completed\"}]}");

			reply.Execute();

			Assert.Equal(6, TrophyCompletedCountData.GetMissionCount());
			Assert.NotNull(pool.GetList(ServerDataPool.eDataType.TrophyUserData).Search("trophyId", 9));
		}

		static LoginBonusIconNode DayNode()
		{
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
			Set(bonus, "m_LoginBonusMaster", new LoginBonusMasterData { is_loop = false, max_count = 10 });
			Set(bonus, "m_LoginBonusTableMaster", Enumerable.Range(1, 10).Select(day => new LoginBonusRewardTableMasterData { count = day }).ToArray());
			Set(bonus, "m_WeekButtons", new[] { Switch(), Switch() });
			var nodes = Enumerable.Range(0, 7).Select(i => DayNode()).ToArray();
			Set(bonus, "m_DayBonusNodes", nodes);

			bonus.OnPushWeekButton(1);

			Assert.Equal(new[] { "8", "9", "10" }, nodes.Take(3).Select(n => ((Text)typeof(LoginBonusIconNode).GetField("m_DayText", Any).GetValue(n)).text));
			Assert.Equal(new[] { true, true, true, false, false, false, false }, nodes.Select(n => n.gameObject.activeSelf));
		}
	}
}
