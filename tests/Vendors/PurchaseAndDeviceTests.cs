using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests.Vendors
{
	// The Android build's jobs: a paid store answer through PurchaseManager to the server, a notification at quit to the device.
	[Collection("Engine")]
	public class PurchaseAndDeviceTests : IDisposable
	{
		public PurchaseAndDeviceTests() { FrameLoop.Reset(); }

		public void Dispose()
		{
			FrameLoop.Reset();
			UnityPurchasing.purchaseAnswer = UnityPurchasing.Unpaid;
		}

		static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }

		[Fact]
		public void APaidAnswerSendsItsReceiptToUpdateDeposit()
		{
			// A listener on 127.0.0.1: create_deposit gives bridge transaction 7, update_deposit the user after it.
			var requests = new List<string>();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				Task.Run(async () =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext c;
						try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
						var path = c.Request.Url.AbsolutePath;
						lock (requests) requests.Add(path + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
						var data = path.EndsWith("create_deposit") ? "{\"bridge_trans_id\":7}" : "{\"user\":{\"id\":3}}";
						var body = Encoding.UTF8.GetBytes("{\"message\":\"\",\"data\":" + data + ",\"error_code\":\"0\"}");
						c.Response.OutputStream.Write(body, 0, body.Length);
						c.Response.Close();
					}
				});

				var http = new GameObject("Http").AddComponent<HttpManager>();
				http.SetHttpHeader(new ScrambleHttpHeader());
				http.SetHttpErrorHandler(new ScrambleHttpErrorHandler());
				ServerURL.SetBaseURL(new ServerURL("test", url, url, false, "", 0, "127.0.0.1", false));
				// A Google Play receipt: its Payload holds the purchase json and its signature.
				var json = "{\"productId\":\"stone_1\",\"purchaseToken\":\"token\"}";
				var payload = "{\"json\":" + Quote(json) + ",\"signature\":\"sig\"}";
				UnityPurchasing.purchaseAnswer = UnityPurchasing.Paid("{\"Store\":\"GooglePlay\",\"TransactionID\":\"t1\",\"Payload\":" + Quote(payload) + "}");

				var manager = new PurchaseManager();
				manager.InitializePurchase(http);
				PurchaseManager.PURCHASE_RESULT? result = null;
				manager.Purchase("stone_1", new[] { "stone_1", "stone_2" }, r => result = r);
				for (int i = 0; i < 500 && result == null; i++) { FrameLoop.Step(); System.Threading.Thread.Sleep(10); }

				Assert.Equal(PurchaseManager.PURCHASE_RESULT.SUCCESS, result);
				Assert.Equal(new[] {
					"/api/deposit/create_deposit {\"product_id\":\"stone_1\"}",
					"/api/deposit/update_deposit {\"product_id\":\"stone_1\",\"bridge_trans_id\":7,\"receipt_data\":\"\",\"receipt_transaction_id\":\"\",\"purchase_data\":" + Quote(json) + ",\"data_signature\":\"sig\"}",
				}, requests);
				Assert.Equal(3, ((UserData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.UserData).GetAtIdx(0)).id);
				// The receipt kept for a resume is dropped once the server has it.
				Assert.Equal("", PlayerPrefs.GetString("SavedProductID"));
			}
		}

		[Fact]
		public void ANoticeScheduledAtQuitReachesTheDevice()
		{
			OptionSettings.LoadOrCreateDefault();
			AndroidJavaObject.scheduledNotifications.Clear();
			new GameObject("Root").AddComponent<Main>();

			FrameLoop.Quit();

			Assert.Equal("SERVANT of THRONES | 使い魔たちがあなたの帰りを待っています | in 86400 s", AndroidJavaObject.scheduledNotifications[40000]);
			Assert.Equal(5, AndroidJavaObject.scheduledNotifications.Count);
		}
	}
}
