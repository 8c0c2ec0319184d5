/*
 * Drives the game's API and master file jobs through HttpManager against an HttpListener on a free
 * loopback port, and checks how master lists search and sort. The constructor finds the port,
 * starts the listener and points the base URLs at it. Answer logs each request and replies from
 * m_replies, and Requests drains that log. Run steps frames until a coroutine ends, so each
 * network test sets its replies, runs an API call, then checks the log and ServerDataPool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using UnityEngine;
using Xunit;

namespace Tests.Net
{
	// The game's API and file jobs through HttpManager, against a server the test runs on 127.0.0.1.
	[Collection("Engine")]
	public class NetTests : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		readonly string m_url;
		// path -> reply body; each request is logged as "METHOD /path body".
		readonly Dictionary<string, string> m_replies = new Dictionary<string, string>();
		readonly List<string> m_requests = new List<string>();

		public NetTests()
		{
			FrameLoop.Reset();
			// Binding port 0 lets the system choose a free port; the TcpListener is stopped at
			// once so the HttpListener can bind that number.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			m_url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			m_listener.Prefixes.Add(m_url);
			m_listener.Start();
			// One request is awaited at a time; Answer arms the next wait before it handles the
			// current request.
			m_listener.BeginGetContext(Answer, null);

			// Both base URLs point at this listener.
			ServerURL.SetBaseURL(new ServerURL("test", m_url, m_url, false, "127.0.0.1", 0, "127.0.0.1", false));
			var manager = new GameObject("HttpManager").AddComponent<HttpManager>();
			manager.SetHttpHeader(new ScrambleHttpHeader());
			manager.SetHttpErrorHandler(new ScrambleHttpErrorHandler());
		}

		public void Dispose()
		{
			m_listener.Close();
			FrameLoop.Reset();
		}

		void Answer(IAsyncResult result)
		{
			HttpListenerContext context;
			// EndGetContext throws once Dispose has closed the listener; the callback then returns
			// without arming another wait.
			try { context = m_listener.EndGetContext(result); } catch (Exception) { return; }
			// The next wait is armed before the body is read, so a following request can arrive
			// while this one is answered.
			m_listener.BeginGetContext(Answer, null);
			var path = context.Request.Url.AbsolutePath;
			var body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string reply;
			// Answer runs on a thread pool thread; this lock pairs with the one in Requests.
			lock (m_requests)
			{
				m_requests.Add(context.Request.HttpMethod + " " + path + " " + body);
				m_replies.TryGetValue(path, out reply);
			}
			var bytes = Encoding.UTF8.GetBytes(reply ?? "");
			// A path with no reply set gets 404 and an empty body.
			context.Response.StatusCode = reply == null ? 404 : 200;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		/// <summary>
		/// Returns and clears the log, so each assert sees only the requests made since the last
		/// call.
		/// </summary>
		string[] Requests() { lock (m_requests) { var all = m_requests.ToArray(); m_requests.Clear(); return all; } }

		static void Run(IEnumerator routine)
		{
			bool done = false;
			// Wrap yields the routine, so Unity's coroutine runner finishes it before setting
			// done.
			HttpManager.Instance.StartCoroutine(Wrap(routine, () => done = true));
			// Frames at 60 a second (the replies come on other threads), until done or 10 seconds.
			for (int i = 0; i < 600 && !done; i++) { FrameLoop.Step(); Thread.Sleep(16); }
			// Fails if 600 frames pass before the routine ends.
			Assert.True(done);
		}

		static IEnumerator Wrap(IEnumerator routine, Action done) { yield return routine; done(); }

		const string Version = "{\"message\":\"\",\"data\":{\"host\":\"127.0.0.1\",\"version\":\"m1\"},\"error_code\":\"0\"}";

		[Fact]
		public void MasterFileIsSavedReadBackAndRefusedOnceChanged()
		{
			m_replies["/api/masters/get_version"] = Version;
			m_replies["/masters/m1"] = "{\"constants\":[{\"key\":\"change_in_the_date_hour\",\"value\":\"5\"}]}";
			// Reads the constant from the pool on each call, so it reflects the latest load.
			Func<string> hour = () => ((ConstantMasterData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("change_in_the_date_hour")).value;

			Run(Apis.Api_GetMasterData());
			// A first run posts the host as the body of the version request, then downloads the
			// masters with a GET whose body is empty.
			Assert.Equal(new[] { "POST /api/masters/get_version {\"host\":\"127.0.0.1\"}", "GET /masters/m1 " }, Requests());
			Assert.Equal("m1", ((CheckMasterVersionData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0)).version);
			Assert.Equal("5", hour());

			// Same version: the saved file is read back, nothing is downloaded.
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ConstantMasterData);
			// The constants were cleared, so a 5 can only come back from the saved file; the
			// server's new reply of 6 goes unread.
			m_replies["/masters/m1"] = "{\"constants\":[{\"key\":\"change_in_the_date_hour\",\"value\":\"6\"}]}";
			Run(Apis.Api_GetMasterData());
			Assert.Equal(new[] { "POST /api/masters/get_version {\"host\":\"127.0.0.1\"}" }, Requests());
			Assert.Equal("5", hour());

			// A changed file fails its .chk hash and is downloaded again.
			var file = new ResourceFileInfo("masters", null, true).fileNameFull;
			// fileNameFull is the path the masters were saved under.
			var bytes = File.ReadAllBytes(file);
			// Flipping one bit of the first byte changes the file's contents.
			bytes[0] ^= 1;
			File.WriteAllBytes(file, bytes);
			Run(Apis.Api_GetMasterData());
			// Contains rather than an exact list, because the version request is sent before the
			// download.
			Assert.Contains("GET /masters/m1 ", Requests());
			Assert.Equal("6", hour());
		}

		[Fact]
		public void GuildEventMyGuildRankingIsAskedOfItsOwnPath()
		{
			m_replies["/api/rankings/get_guild_event_my_guild_ranking"] = "{\"message\":\"\",\"data\":{\"rankings\":[{\"guild_id\":7}]},\"error_code\":\"0\"}";

			// Event 3 is sent as event_id in the JSON body.
			Run(Apis.Api_GetRankingGuildMy_Guild(3));

			Assert.Equal(new[] { "POST /api/rankings/get_guild_event_my_guild_ranking {\"event_id\":3}" }, Requests());
			// The reply's ranking row is stored under RankingGuildEventMyData.
			Assert.Equal(7, ((RankingGuildData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.RankingGuildEventMyData).GetAtIdx(0)).guild_id);
		}

		// Master lists: Sort reorders the list itself, and a search by a field compares that field.
		[Fact]
		public void QuestStartListSortReordersItsRecords()
		{
			var list = new QuestStartList();
			list.SetData(new AbstractData[] { new QuestStartData { user_quest_detail_history_id = 9 }, new QuestStartData { user_quest_detail_history_id = 3 } });
			// Sorting ascending on the named field reorders the list in place, so GetAtIdx and
			// GetDataAll both see 3, then 9.
			list.Sort(ServerDataPool.eSortType.AscendingOrder, "user_quest_detail_history_id");
			Assert.Equal(3, ((QuestStartData)list.GetAtIdx(0)).user_quest_detail_history_id);
			Assert.Equal(9, list.GetDataAll<QuestStartData>()[1].user_quest_detail_history_id);
		}

		[Fact]
		public void LordMaterialMatchesByLordIdNotItsOwnId()
		{
			var material = new LordPowerUpMaterialsMasterData { id = 1, lord_id = 7 };
			// IsMatch takes a field name and its value as a string; the row's id of 1 must not
			// match on lord_id.
			Assert.True(material.IsMatch("lord_id", "7"));
			Assert.False(material.IsMatch("lord_id", "1"));
		}

		[Fact]
		public void LoginBonusRewardTableSearchAllFindsTheRowsOfOneBonusTable()
		{
			var list = new LoginBonusRewardTableMasterList();
			list.SetData(new AbstractData[] { new LoginBonusRewardTableMasterData { id = 1, login_bonus_id = 5 }, new LoginBonusRewardTableMasterData { id = 2, login_bonus_id = 6 }, new LoginBonusRewardTableMasterData { id = 3, login_bonus_id = 5 } });
			// Searched under "bonus_table_id" while the rows set login_bonus_id; rows 1 and 3
			// share bonus 5 and come back in list order.
			var rows = (LoginBonusRewardTableMasterData[])list.SearchAll("bonus_table_id", 5);
			Assert.Equal(new[] { 1, 3 }, Array.ConvertAll(rows, row => row.id));
		}

		[Fact]
		public void EventBattlePageIsFoundByEventIdNotBattleId()
		{
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.EventBattleData);
			ServerDataPool.Instance.AddData(ServerDataPool.eDataType.EventBattleData, new AbstractData[] { new EventBattleData { id = 1, event_id = 7, event_page_id = 70 }, new EventBattleData { id = 7, event_id = 9, event_page_id = 90 } });
			// Event 7 is also the id of the second row; matching on event_id gives page 70 from
			// the first row.
			Assert.Equal(70, EventBattleData.GetEventPageId(7));
		}

		[Fact]
		public void EventQuestDetailSearchAllOfAQuestWithNoDetailsIsEmpty()
		{
			var list = new EventQuestDetailMasterList();
			list.SetData(new AbstractData[] { new EventQuestDetailMasterData { id = 1, quest_id = 5 } });
			// No row has quest 6; Assert.Empty throws on null, so the result is an empty
			// collection.
			Assert.Empty(list.SearchAll("quest_id", 6));
		}
	}
}
