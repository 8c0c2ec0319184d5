/*
 * Runs the game's purchase, movie, notification and guild chat code against engine-level classes
 * whose static state the tests set and read. The purchase tests use Api, a local HTTP server that
 * gives one fixed reply and records each request. Buy sets up HTTP the way the game does and steps
 * frames with real sleeps until the purchase callback fires. The constructor and Dispose restore
 * the shared statics: FrameLoop, the purchase answer and the movie length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Game.TalkEngine.Display;
using Scramble.Lib.Api;
using Scramble.Lib.CRIWrapper;
using Scramble.Lib.Firebase;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Vendors
{
	// Billing (Unity IAP), the CRI movie device, the Android device's notifications and the Firebase database under the game's own code.
	[Collection("Engine")]
	public class VendorTests : IDisposable
	{
		public VendorTests() { FrameLoop.Reset(); }

		/// <summary>
		/// xUnit calls Dispose after each test, so a changed purchase answer or movie length does
		/// not leak into the next test.
		/// </summary>
		public void Dispose()
		{
			FrameLoop.Reset();
			UnityPurchasing.purchaseAnswer = UnityPurchasing.Unpaid;
			CriMana.Player.movieLength = 1f;
		}

		// A listener on 127.0.0.1 answering every API path with one enveloped reply; it keeps each request's path and body.
		sealed class Api : IDisposable
		{
			readonly HttpListener m_listener = new HttpListener();
			public readonly string url;
			/// <summary>
			/// Counted on the listener's task and read by the test after Buy returns.
			/// </summary>
			public int calls;
			public readonly List<string> requests = new List<string>();

			public Api(string data)
			{
				// Port 0 makes the OS pick a free port. The probe is stopped at once so the
				// HttpListener can bind that port.
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				m_listener.Prefixes.Add(url);
				m_listener.Start();
				// data is inserted as raw JSON inside an envelope with an empty message and
				// error_code "0".
				var body = Encoding.UTF8.GetBytes("{\"message\":\"\",\"data\":" + data + ",\"error_code\":\"0\"}");
				Task.Run(async () =>
				{
					while (m_listener.IsListening)
					{
						HttpListenerContext c;
						// GetContextAsync throws once the listener is closed, and that ends the
						// loop.
						try { c = await m_listener.GetContextAsync(); } catch (Exception) { return; }
						calls++;
						// Each entry is "path body", for example "/api/deposit/create_deposit
						// {...}".
						lock (requests) requests.Add(c.Request.Url.AbsolutePath + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
						// Each reply carries the current Unix time in seconds under this header.
						c.Response.AddHeader("Scramble-Date", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
						c.Response.OutputStream.Write(body, 0, body.Length);
						c.Response.Close();
					}
				});
			}

			public void Dispose() { m_listener.Close(); }
		}

		// The HTTP set-up as Main.InitHttp makes it, then a purchase; frames run in real time while the reply comes.
		static PurchaseManager.PURCHASE_RESULT? Buy(Api api)
		{
			// A manager left by an earlier test is reused instead of making a second one.
			var http = HttpManager.Instance != null ? HttpManager.Instance : new GameObject("Http").AddComponent<HttpManager>();
			http.SetHttpHeader(new ScrambleHttpHeader());
			http.SetHttpErrorHandler(new ScrambleHttpErrorHandler());
			ServerURL.SetBaseURL(new ServerURL("test", api.url, api.url, false, "", 0, "127.0.0.1", false));
			var manager = new PurchaseManager();
			manager.InitializePurchase(http);
			PurchaseManager.PURCHASE_RESULT? result = null;
			manager.Purchase("stone_1", new[] { "stone_1", "stone_2" }, r => result = r);
			// The loop allows at most 500 frames with a 10 ms sleep after each. If no callback
			// arrives, the result is null and the caller's assertion fails.
			for (int i = 0; i < 500 && result == null; i++)
			{
				FrameLoop.Step();
				System.Threading.Thread.Sleep(10);
			}
			return result;
		}

		[Fact]
		public void APurchaseIsReportedUnpaidAfterTheServerDepositIsMade()
		{
			using (var api = new Api("{\"bridge_trans_id\":7}"))
			{
				// The default Unpaid answer still sends one create_deposit request before the
				// purchase is reported as FAILED.
				Assert.Equal(PurchaseManager.PURCHASE_RESULT.FAILED, Buy(api));
				Assert.Equal(1, api.calls);

				// Only a test's own call sets another answer.
				UnityPurchasing.purchaseAnswer = (listener, product) => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
				Assert.Equal(PurchaseManager.PURCHASE_RESULT.CANCELED, Buy(api));
			}
		}

		/// <summary>
		/// Backslashes are escaped before quotes, or the backslashes added for quotes would be
		/// doubled. For example, a"b becomes "a\"b".
		/// </summary>
		static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

		[Fact]
		public void APaidAnswerSendsItsReceiptToUpdateDeposit()
		{
			// create_deposit takes bridge transaction 7 from the reply, update_deposit the user.
			using (var api = new Api("{\"bridge_trans_id\":7,\"user\":{\"id\":3}}"))
			{
				// A Google Play receipt: its Payload holds the purchase json and its signature.
				var json = "{\"productId\":\"stone_1\",\"purchaseToken\":\"token\"}";
				// The purchase json is embedded as an escaped string, and the payload is then
				// escaped again inside the receipt.
				var payload = "{\"json\":" + Quote(json) + ",\"signature\":\"sig\"}";
				UnityPurchasing.purchaseAnswer = UnityPurchasing.Paid("{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":" + Quote(payload) + "}");

				Assert.Equal(PurchaseManager.PURCHASE_RESULT.SUCCESS, Buy(api));
				// Requests are listed in arrival order. For this Google Play receipt, receipt_data
				// and receipt_transaction_id are empty, and the purchase json and signature are
				// sent separately.
				Assert.Equal(new[] {
					"/api/deposit/create_deposit {\"product_id\":\"stone_1\"}",
					"/api/deposit/update_deposit {\"product_id\":\"stone_1\",\"bridge_trans_id\":7,\"receipt_data\":\"\",\"receipt_transaction_id\":\"\",\"purchase_data\":" + Quote(json) + ",\"data_signature\":\"sig\"}",
				}, api.requests);
				// User id 3 comes from the reply's "user" object and is stored at index 0 of the
				// pool.
				Assert.Equal(3, ((UserData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0)).id);
				// The receipt kept for a resume is dropped once the server has it.
				Assert.Equal("", PlayerPrefs.GetString("SavedProductID"));
			}
		}

		[Fact]
		public void ANoticeScheduledAtQuitReachesTheDevice()
		{
			OptionSettings.LoadOrCreateDefault();
			// The notification table is static, so entries left by earlier tests are cleared
			// first.
			AndroidJavaObject.scheduledNotifications.Clear();
			new GameObject("Root").AddComponent<Main>();

			FrameLoop.Quit();

			// 86400 s is one day. The check matches only the end of the entry stored under key
			// 40000.
			Assert.EndsWith(" | 使い魔たちがあなたの帰りを待っています | in 86400 s", AndroidJavaObject.scheduledNotifications[40000]);
			// Exactly five notifications are scheduled at quit.
			Assert.Equal(5, AndroidJavaObject.scheduledNotifications.Count);
		}

		[Fact]
		public void PlayMovieCallsBackWhenTheMovieEndsAndALoopKeepsPlaying()
		{
			// A 0.5 s movie is still playing at the 0.25 s check and ends soon after.
			CriMana.Player.movieLength = 0.5f;
			Scramble.Lib.File.ResourceFileList.CreateInstance().MoveNext();
			var movie = new GameObject("Movie").AddComponent<MovieAttacher>();
			var view = new GameObject("Bg").AddComponent<BgDisplay>();
			// The private field is set by reflection so that BgDisplay drives this attacher.
			typeof(BgDisplay).GetField("m_movie", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(view, movie);
			bool ended = false;
			view.StartMovie("Scenario/op01.usm", false, () => ended = true);

			FrameLoop.Step(0.25f);
			Assert.True(movie.playing);
			Assert.False(ended);
			Assert.True(FrameLoop.RunUntil(() => ended, 60));
			Assert.False(movie.playing);

			// A looped movie is reported at once by BgDisplay and plays on.
			int calls = 0;
			view.StartMovie("Scenario/loop.usm", true, () => calls++);
			for (int i = 0; i < 120; i++) FrameLoop.Step();
			Assert.Equal(1, calls);
			// After 120 frames the looped movie has reported once and is still playing.
			Assert.True(movie.playing);
		}

		[Fact]
		public void AGuildChatPostReachesTheRoomsCallback()
		{
			// GetServerName, used as the database path prefix, comes from this base URL.
			ServerURL.SetBaseURL(new ServerURL("test", "http://127.0.0.1/", "http://127.0.0.1/", false, "", 0, "127.0.0.1", false));
			var chat = new GameObject("Guild").AddComponent<GuildFirebase>();
			int posts = 0;
			chat.EnterChat("guild_1", "10", "chat_token", () => posts++);
			// The member that just entered counts as the one active user.
			Assert.True(FrameLoop.RunUntil(() => chat.GetActiveUserCount() == 1, 5));

			chat.PostEvent();
			Assert.True(FrameLoop.RunUntil(() => posts == 1, 120));

			chat.ExitChat();
			// After ExitChat, a post over the next 120 frames leaves the count at 1.
			chat.PostEvent();
			for (int i = 0; i < 120; i++) FrameLoop.Step();
			Assert.Equal(1, posts);
		}

		[Fact]
		public void AMemberWhoLeftTheGuildChatIsNotAckedAgain()
		{
			ServerURL.SetBaseURL(new ServerURL("test", "http://127.0.0.1/", "http://127.0.0.1/", false, "", 0, "127.0.0.1", false));
			var chat = new GameObject("Guild").AddComponent<GuildFirebase>();
			chat.EnterChat("guild_2", "10", "chat_token", () => { });
			FrameLoop.Step();
			chat.ExitChat();

			// Past the ack interval (10 s) the member's ack still reads as gone.
			for (int i = 0; i < 60; i++) FrameLoop.Step(0.25f);
			string ack = null;
			// The listener is added only after the member has left, so it reads the ack value
			// stored for the room.
			FirebaseDatabaseManager.instance.AddCallbackForChildren(ServerURL.GetServerName() + "/guild_2/ack", (type, args) => ack = (string)args.Snapshot.Value);
			FrameLoop.Step();
			Assert.Equal("0", ack);
		}
	}
}
