/*
 * Holds the HTTP logging switch and log prefix, together with static Log, LogWarning and LogError
 * helpers whose bodies test that switch.
 */
using UnityEngine;

namespace Norberex.BaseSystem.Http {
	public class HttpSystemConfigs {
		public static readonly bool IS_HTTP_SYSTEM_LOG_ENABLED = true;

		public const string HTTP_SYSTEM_LOG_STRINGS = "[HTTP] ";
		public HttpSystemConfigs() {
		}
	}

	public class HttpSystemUtility {
		public HttpSystemUtility () {
		}

		public static void Log(object log) {
			if (HttpSystemConfigs.IS_HTTP_SYSTEM_LOG_ENABLED) {
			}
		}

		public static void LogWarning(object log) {
			if (HttpSystemConfigs.IS_HTTP_SYSTEM_LOG_ENABLED) {
			}
		}

		public static void LogError(object log) {
			if (HttpSystemConfigs.IS_HTTP_SYSTEM_LOG_ENABLED) {
			}
		}
	}

}
