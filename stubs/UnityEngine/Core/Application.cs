// Stands in for Unity's engine core: UnityEngine.Application (the paths are in Application.Paths.cs).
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
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0.0";
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Set by Quit; the host stops its frame loop when it sees it.
		public static bool quitRequested { get; private set; }

		public static void Quit()
		{
			if (quitRequested) return;
			quitRequested = true;
			FrameLoop.Quit();
		}

		// Nothing is opened.
		public static void OpenURL(string url) { }

		internal static void ResetQuit() { quitRequested = false; }
	}
}
