// The host's start: the game's server stand-in (unless told to use another server), then the game as Unity starts it.
using System;
using System.IO;
using Scramble.Lib.Api;

namespace ScramblePlayer
{
	static class Program
	{
		// Settings: SCRAMBLE_DATA the data folder (default ./run); SCRAMBLE_SERVER_URL another server to use (none is
		// started); SCRAMBLE_STOP_SCENE the scene that ends the run (default Title; empty: none); SCRAMBLE_RUN_SECONDS a limit (default 300).
		static int Main()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SCRAMBLE_DATA")))
				Environment.SetEnvironmentVariable("SCRAMBLE_DATA", Path.GetFullPath("run"));
			var stopScene = Environment.GetEnvironmentVariable("SCRAMBLE_STOP_SCENE") ?? "Title";
			double seconds;
			if (!double.TryParse(Environment.GetEnvironmentVariable("SCRAMBLE_RUN_SECONDS"), out seconds)) seconds = 300;

			GameServer.Server server = null;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(ServerSelect.SERVER_URL_SETTING)))
			{
				var data = Environment.GetEnvironmentVariable("SCRAMBLE_DATA");
				server = new GameServer.Server(usersFile: Path.Combine(data, "server", "users.json"));
				server.Start();
				Environment.SetEnvironmentVariable(ServerSelect.SERVER_URL_SETTING, server.baseUrl);
			}
			Console.WriteLine("[player] data " + Environment.GetEnvironmentVariable("SCRAMBLE_DATA") + ", server " + Environment.GetEnvironmentVariable(ServerSelect.SERVER_URL_SETTING));

			PlayerHost.Setup();
			var end = PlayerHost.Run(stopScene, seconds);
			Console.WriteLine("[player] stopped: " + end);
			UnityEngine.FrameLoop.Quit();
			if (server != null) server.Dispose();
			return end.StartsWith("scene") ? 0 : 1;
		}
	}
}
