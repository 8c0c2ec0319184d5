/*
 * Turns on the engine Profiler's binary logging in Awake, writing to a .log file under
 * Application.persistentDataPath, and stops it on application quit. When profileAll is set, it
 * ends the current log every 300 frames and starts a new one with a four-digit counter suffix.
 */
using UnityEngine;

namespace Norberex.BaseSystem.DebugDisp
{
	public class ProfileFile : MonoBehaviour
	{
		private const string FILENAME = "profiler";

		[SerializeField]
		private bool profileAll = false;

		[SerializeField]
		private string filename = FILENAME;
	
		private int cnt;

		private int files;
		public static void StartProfiling (string fn = null) {
			Profiler.enableBinaryLog = true;
			Profiler.maxNumberOfSamplesPerFrame = -1;
			ChangeFilename(fn);
			Profiler.enabled = true;
		}
		public static void EndProfiling () {
			Profiler.logFile = string.Empty;
			Profiler.enabled = false;
		}
		public static void ChangeFilename (string fn) {
			// A null or empty name falls back to "profiler". For example, filename "run" with
			// files at 3 gives "run_0003.log".
			Profiler.logFile = Application.persistentDataPath + "/" + (string.IsNullOrEmpty(fn) ? FILENAME : fn) + ".log";
		}
		void Awake () {
			this.cnt = 0;
			this.files = 0;
			if (this.profileAll) {
				StartProfiling(this.filename + "_" + this.files.ToString("0000"));
			}
			else{
				StartProfiling(this.filename);
			}
		}
		void Update () {
			if (!this.profileAll) {
				return;
			}
			++this.cnt;
			if (300 <= this.cnt) {
				++this.files;
				this.cnt = 0;
				EndProfiling();
				StartProfiling(this.filename + "_" + this.files.ToString("0000"));
			}
		}
		void OnDestoroy () {
			EndProfiling();
		}
		void OnApplicationQuit () {
			EndProfiling();
		}
	}
	
}
