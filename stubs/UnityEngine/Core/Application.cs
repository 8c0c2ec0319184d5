// Stands in for Unity's engine core: UnityEngine.Application (the paths are the io part's, in its own file).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static partial class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0.0";
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Set by Quit; the host stops its frame loop when it sees it.
		public static bool quitRequested { get; private set; }

		// URLs the game asked to open (nothing is opened).
		public static readonly System.Collections.Generic.List<string> openedURLs = new System.Collections.Generic.List<string>();

		public static void Quit() { Quit(0); }

		public static void Quit(int exitCode)
		{
			if (quitRequested) return;
			quitRequested = true;
			FrameLoop.Quit();
			if (quitting != null) quitting();
		}

		public static void OpenURL(string url) { openedURLs.Add(url); }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
			if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
		}

		internal static void ResetQuit() { quitRequested = false; }
	}
}
