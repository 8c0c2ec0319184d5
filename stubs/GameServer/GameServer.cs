// Stands in for the game's server: an HTTP listener on 127.0.0.1 answering the paths the boot calls, from the data files beside it, and serving its own plain pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
	public class Server : IDisposable
	{
		// Settings: the port (none or 0: a free one), a file keeping the users between runs, and
		// paths answered with an error code ("api/accounts/login=E10001,...").
		public const string PortSetting = "SCRAMBLE_SERVER_PORT";
		public const string UsersSetting = "SCRAMBLE_SERVER_USERS";
		public const string ErrorSetting = "SCRAMBLE_SERVER_ERROR";

		// The file the client names by its access name is stored under a name made from it and this mask, masked with it.
		static readonly byte[] FileMask = Encoding.ASCII.GetBytes("DefaultMask");

		readonly HttpListener m_listener = new HttpListener();
		readonly object m_lock = new object();
		readonly string m_dataDir;
		readonly string m_usersFile;
		readonly JsonObject m_users;                                    // device UUID -> user
		readonly Dictionary<string, string> m_sessions = new Dictionary<string, string>(); // native session -> UUID
		readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();    // stored name -> masked bytes
		readonly byte[] m_master;
		readonly string m_masterVersion;

		public string baseUrl { get; private set; }
		public readonly Dictionary<string, string> errors = new Dictionary<string, string>();
		public Action<string> log = Console.WriteLine;

		public Server(int port = -1, string usersFile = null, string dataDir = null)
		{
			if (port < 0) port = ParsePort(Environment.GetEnvironmentVariable(PortSetting));
			if (port == 0) port = FreePort();
			m_usersFile = usersFile ?? Environment.GetEnvironmentVariable(UsersSetting);
			m_dataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "GameServerData");

			m_users = m_usersFile != null && File.Exists(m_usersFile) ? JsonNode.Parse(File.ReadAllText(m_usersFile)).AsObject() : new JsonObject();
			m_master = File.ReadAllBytes(Path.Combine(m_dataDir, "master.json"));
			m_masterVersion = Convert.ToHexString(SHA1.HashData(m_master)).Substring(0, 8).ToLowerInvariant();
			foreach (var f in JsonNode.Parse(File.ReadAllText(Path.Combine(m_dataDir, "files.json"))).AsObject())
				m_files[StoredName(f.Key)] = Mask(Encoding.UTF8.GetBytes((string)f.Value));
			var err = Environment.GetEnvironmentVariable(ErrorSetting);
			if (!string.IsNullOrEmpty(err))
				foreach (var pair in err.Split(','))
				{
					var kv = pair.Split('=');
					errors[kv[0].Trim().TrimStart('/')] = kv[1].Trim();
				}

			baseUrl = "http://127.0.0.1:" + port + "/";
			m_listener.Prefixes.Add(baseUrl);
		}

		public void Start()
		{
			m_listener.Start();
			Task.Run(Loop);
		}

		public void Dispose()
		{
			if (m_listener.IsListening) m_listener.Stop();
			m_listener.Close();
		}

		async Task Loop()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await m_listener.GetContextAsync(); }
				catch (Exception) { return; }
				try { lock (m_lock) Answer(context); }
				catch (Exception e) { log("[server] " + e); context.Response.StatusCode = 500; }
				try { context.Response.Close(); } catch (Exception) { }
			}
		}

		void Answer(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			var path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
			log("[server] " + request.HttpMethod + " /" + path);
			var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			response.AddHeader("Scramble-Date", now.ToString());

			// The stand-in's own web pages (the terms named by the config's contract_url, the information list), plain.
			if (path.StartsWith("pages/"))
			{
				var page = Path.Combine(m_dataDir, path);
				if (!File.Exists(page)) { response.StatusCode = 404; return; }
				var html = File.ReadAllBytes(page);
				response.ContentType = "text/html; charset=utf-8";
				response.OutputStream.Write(html, 0, html.Length);
				return;
			}

			JsonObject body = null;
			if (request.HasEntityBody)
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					var text = reader.ReadToEnd();
					body = text.Length > 0 ? JsonNode.Parse(text) as JsonObject : null;
				}

			string code;
			if (errors.TryGetValue(path, out code))
			{
				Reply(response, Envelope(new JsonObject(), code, "The server stand-in answers " + path + " with " + code + "."));
				return;
			}

			switch (path)
			{
				case "api/server_config/get_config":
					var config = Data("config.json");
					config["api_server"] = baseUrl;
					config["file_server"] = baseUrl;
					config["host_name"] = request.Url.Host;
					config["contract_url"] = baseUrl + (string)config["contract_url"];
					Reply(response, Envelope(new JsonObject { ["server_config"] = config }));
					return;
				case "api/accounts/get_token":
					Reply(response, Envelope(new JsonObject { ["native_token"] = NewId(), ["gateway_end_point"] = baseUrl + "bridge/session" }));
					return;
				case "bridge/session":
					// Not enveloped: the bridge answers the session itself.
					var session = NewId();
					m_sessions[session] = (string)body["UUID"];
					Reply(response, new JsonObject { ["nativeSessionId"] = session, ["sharedSecurityKey"] = NewId() });
					return;
				case "api/accounts/login":
				case "api/accounts/create":
					string uuid;
					m_sessions.TryGetValue((string)body["native_session_id"] ?? "", out uuid);
					var user = uuid == null ? null : m_users[uuid] as JsonObject;
					if (path == "api/accounts/create" && uuid != null && user == null)
					{
						user = Data("user.json");
						user["id"] = m_users.Count + 1;
						user["name"] = (string)body["name"];
						m_users[uuid] = user;
					}
					if (user == null)
					{
						Reply(response, Envelope(new JsonObject(), "E20101", "No user is registered for this device."));
						return;
					}
					user["login_at"] = now;
					SaveUsers();
					response.AddHeader("Set-Cookie", "session=" + NewId() + "; path=/");
					Reply(response, Envelope(new JsonObject { ["user"] = user.DeepClone(), ["user_cards"] = new JsonArray(), ["decks"] = new JsonArray() }));
					return;
				case "api/masters/get_version":
					Reply(response, Envelope(new JsonObject { ["host"] = body == null ? null : (string)body["host"], ["version"] = m_masterVersion }));
					return;
			}

			byte[] file = null;
			if (path == "masters/" + m_masterVersion) file = m_master;
			else if (path.StartsWith("files/")) m_files.TryGetValue(path.Substring("files/".Length), out file);
			if (file == null)
			{
				response.StatusCode = 404;
				return;
			}
			response.ContentType = "application/octet-stream";
			response.OutputStream.Write(file, 0, file.Length);
		}

		JsonObject Data(string name)
		{
			return JsonNode.Parse(File.ReadAllText(Path.Combine(m_dataDir, name))).AsObject();
		}

		static JsonObject Envelope(JsonObject data, string errorCode = "0", string message = "")
		{
			return new JsonObject { ["message"] = message, ["data"] = data, ["error_code"] = errorCode };
		}

		static void Reply(HttpListenerResponse response, JsonObject json)
		{
			var bytes = Encoding.UTF8.GetBytes(json.ToJsonString());
			response.ContentType = "application/json; charset=utf-8";
			response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		void SaveUsers()
		{
			if (m_usersFile == null) return;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_usersFile)));
			File.WriteAllText(m_usersFile, m_users.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		// The stored name: the access name's ASCII bytes masked, in file-safe base64.
		static string StoredName(string accessName)
		{
			return Convert.ToBase64String(Mask(Encoding.ASCII.GetBytes(accessName))).Replace('+', '-').Replace('/', '_');
		}

		static byte[] Mask(byte[] data)
		{
			var result = new byte[data.Length];
			for (int i = 0; i < data.Length; i++) result[i] = (byte)(data[i] ^ FileMask[i % FileMask.Length]);
			return result;
		}

		static string NewId() { return Guid.NewGuid().ToString("N"); }

		static int ParsePort(string text)
		{
			int port;
			return int.TryParse(text, out port) ? port : 0;
		}

		static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}
	}

	static class Program
	{
		// Runs the server alone (for a player told to use it through SCRAMBLE_SERVER_URL) until stopped.
		static void Main()
		{
			var server = new Server();
			server.Start();
			Console.WriteLine("[server] listening on " + server.baseUrl);
			System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}
	}
}
