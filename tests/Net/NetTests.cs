using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using CommonLib.UI.UGUILibrary;
using Norberex.BaseSystem.Http;
using Scramble.Game.Api;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using Scramble.Lib.File;
using UnityEngine;
using UnityEngine.UI;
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
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			m_url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
			port.Stop();
			m_listener.Prefixes.Add(m_url);
			m_listener.Start();
			m_listener.BeginGetContext(Answer, null);

			ServerURL.SetBaseURL(new ServerURL("test", m_url, m_url, false, "127.0.0.1", 0, "127.0.0.1", false));
			var manager = new GameObject("HttpManager").AddComponent<HttpManager>();
			manager.SetHttpHeader(new ScrambleHttpHeader());
			manager.SetHttpErrorHandler(new ScrambleHttpErrorHandler());
		}

		public void Dispose()
		{
			m_listener.Close();
			FrameLoop.Reset();
			// Apis holds its master files for the process and remembers whether they exist: they go through it.
			foreach (var name in new[] { "MASTERS_FILE", "MASTERS_VERSION_FILE" })
				((ResourceFileInfo)typeof(Apis).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).DeleteFile();
		}

		void Answer(IAsyncResult result)
		{
			HttpListenerContext context;
			try { context = m_listener.EndGetContext(result); } catch (Exception) { return; }
			m_listener.BeginGetContext(Answer, null);
			var path = context.Request.Url.AbsolutePath;
			var body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string reply;
			lock (m_requests)
			{
				m_requests.Add(context.Request.HttpMethod + " " + path + " " + body);
				m_replies.TryGetValue(path, out reply);
			}
			var bytes = Encoding.UTF8.GetBytes(reply ?? "");
			context.Response.StatusCode = reply == null ? 404 : 200;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		string[] Requests() { lock (m_requests) { var all = m_requests.ToArray(); m_requests.Clear(); return all; } }

		static void Run(IEnumerator routine)
		{
			bool done = false;
			HttpManager.Instance.StartCoroutine(Wrap(routine, () => done = true));
			Assert.True(Frames(() => done));
		}

		// Frames at 60 a second (the replies come on other threads), until done or 10 seconds.
		static bool Frames(Func<bool> done)
		{
			for (int i = 0; i < 600 && !done(); i++) { FrameLoop.Step(); Thread.Sleep(16); }
			return done();
		}

		static IEnumerator Wrap(IEnumerator routine, Action done) { yield return routine; done(); }

		const string Version = "{\"message\":\"\",\"data\":{\"host\":\"127.0.0.1\",\"version\":\"m1\"},\"error_code\":\"0\"}";

		[Fact]
		public void MasterVersionReplyLandsInServerDataPool()
		{
			m_replies["/api/masters/get_version"] = Version;

			Run(Apis.Api_GetCheckMasterVersion("127.0.0.1"));

			Assert.Equal(new[] { "POST /api/masters/get_version {\"host\":\"127.0.0.1\"}" }, Requests());
			var data = (CheckMasterVersionData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0);
			Assert.Equal("m1", data.version);
		}

		[Fact]
		public void MasterFileIsSavedReadBackAndRefusedOnceChanged()
		{
			m_replies["/api/masters/get_version"] = Version;
			m_replies["/masters/m1"] = "{\"constants\":[{\"key\":\"change_in_the_date_hour\",\"value\":\"5\"}]}";
			Func<string> hour = () => ((ConstantMasterData)ServerDataPool.Instance.GetList(ServerDataPool.eDataType.ConstantMasterData).Search("change_in_the_date_hour")).value;

			Run(Apis.Api_GetMasterData());
			Assert.Equal(new[] { "POST /api/masters/get_version {\"host\":\"127.0.0.1\"}", "GET /masters/m1 " }, Requests());
			Assert.Equal("5", hour());

			// Same version: the saved file is read back, nothing is downloaded.
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.ConstantMasterData);
			m_replies["/masters/m1"] = "{\"constants\":[{\"key\":\"change_in_the_date_hour\",\"value\":\"6\"}]}";
			Run(Apis.Api_GetMasterData());
			Assert.Equal(new[] { "POST /api/masters/get_version {\"host\":\"127.0.0.1\"}" }, Requests());
			Assert.Equal("5", hour());

			// A changed file fails its .chk hash and is downloaded again.
			var file = new ResourceFileInfo("masters", null, true).fileNameFull;
			var bytes = File.ReadAllBytes(file);
			bytes[0] ^= 1;
			File.WriteAllBytes(file, bytes);
			Run(Apis.Api_GetMasterData());
			Assert.Contains("GET /masters/m1 ", Requests());
			Assert.Equal("6", hour());
		}

		[Fact]
		public void ErrorCodeTakesTheErrorDialogPath()
		{
			m_replies["/api/masters/get_version"] = "{\"message\":\"Under test\",\"data\":{\"host\":\"h\",\"version\":\"m2\"},\"error_code\":\"E10001\"}";
			DialogScene();
			ServerDataPool.Instance.Clear(ServerDataPool.eDataType.CheckMasterVersionData);
			object failed = null;
			HttpManager.Instance.SetErrorCallback(www => failed = www);

			HttpManager.Instance.StartCoroutine(Apis.Api_GetCheckMasterVersion("127.0.0.1"));
			Assert.True(Frames(() => DialogManager.Instance.errorDialog != null));
			FrameLoop.Step();

			Assert.IsType<WWW>(failed);
			Assert.Equal("Under test\n\nエラーコード：E10001", Body(DialogManager.Instance.errorDialog).text);
			Assert.Null(ServerDataPool.Instance.GetList(ServerDataPool.eDataType.CheckMasterVersionData).GetAtIdx(0));
		}

		static Text Body(AbstractDialog dialog) { return (Text)typeof(AbstractDialog).GetField("m_bodyText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog); }

		// What the Root scene and the dialog prefabs hold for the error dialog: blank objects in their serialized references.
		static void DialogScene()
		{
			var root = new GameObject("Root");
			Main.RootTrans = root.transform;
			root.AddComponent<DialogManager>();
			root.AddComponent<Norberex.BaseSystem.Device.DeviceKeyListener>();
			Fill(root.AddComponent<Menu_NowLoading>(), 2);
			var fade = Child(Child(Child(Child(root.transform, "UIRoot"), "OverlayCanvas"), "FadeManager(Canvas)"), "Fade").gameObject;
			fade.AddComponent<YTweenCanvasGroupAlpha>();
			Fill(fade.AddComponent<FadeManager>(), 2);
			var dialogRoot = GameObject.CreatePrefab("DialogUIRoot");
			dialogRoot.AddComponent<RectTransform>();
			dialogRoot.AddComponent<CanvasScaler>();
			Fill(dialogRoot.AddComponent<DialogUIRoot>(), 2);
			dialogRoot.GetComponent<DialogUIRoot>().animationCurveTemplate.tweenCurveGroups.Add(new AnimationCurveGroupData { tweenCurves = new List<TweenCurveData>() });
			Resources.Register(DialogManager.Prefab_Path_DialogUIRoot, dialogRoot);
			var dialog = GameObject.CreatePrefab("Menu_ErrorDialog");
			dialog.AddComponent<RectTransform>();
			Fill(dialog.AddComponent<Menu_ErrorDialog>(), 2);
			Resources.Register("Common/Menu_ErrorDialog", dialog);
			var layers = ScriptableObject.CreateInstance<Scramble.Game.Common.BackEventListenerLayerList>();
			layers.layers.Add("UIPopup");
			Resources.Register("BackEventListenerLayerList", layers);
		}

		static Transform Child(Transform parent, string name)
		{
			var child = parent.Find(name);
			if (child != null) return child;
			child = new GameObject(name).AddComponent<RectTransform>();
			child.SetParent(parent, false);
			return child;
		}

		static void Fill(Component component, int depth)
		{
			for (var t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var type = field.FieldType;
					// The dialog's tweener is left empty, as in its prefab: DialogManager adds one.
					if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) || field.GetValue(component) as UnityEngine.Object != null || field.Name == "animationCurveTweener") continue;
					if (type == typeof(GameObject) || type == typeof(Transform))
						field.SetValue(component, type == typeof(GameObject) ? (object)Child(component.transform, field.Name).gameObject : Child(component.transform, field.Name));
					else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && depth > 0)
					{
						var child = Child(component.transform, field.Name).gameObject.AddComponent(type);
						field.SetValue(component, child);
						if (type.Assembly == typeof(Main).Assembly) Fill(child, depth - 1);
					}
				}
		}
	}
}
