// Stands in for Unity's engine core: UnityEngine.Debug and its logger (errors and warnings to stderr; logs only when SCRAMBLE_LOG=1).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		void Log(LogType logType, object message);
		void Log(object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; }
		public LogType filterLogType { get; set; }
		public void Log(LogType logType, object message) { if (logEnabled) logHandler.LogFormat(logType, null, "{0}", message); }
		public void Log(object message) { Log(LogType.Log, message); }
		public void LogWarning(string tag, object message) { Log(LogType.Warning, tag + ": " + message); }
		public void LogError(string tag, object message) { Log(LogType.Error, tag + ": " + message); }
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (logEnabled) logHandler.LogFormat(logType, context, format, args); }
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
	}

	public static partial class Debug
	{
		static readonly bool s_verbose = Environment.GetEnvironmentVariable("SCRAMBLE_LOG") == "1";

		class Handler : ILogHandler
		{
			public void LogFormat(LogType logType, Object context, string format, params object[] args)
			{
				Write(logType, args == null || args.Length == 0 ? format : string.Format(format, args), "");
			}

			public void LogException(Exception exception, Object context)
			{
				Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
			}
		}

		static readonly Logger s_logger = new Logger(new Handler());

		public static ILogger unityLogger { get { return s_logger; } }
		public static ILogger logger { get { return s_logger; } }
		public static bool isDebugBuild { get { return true; } }
		public static bool developerConsoleVisible { get; set; }

		static void Write(LogType type, string message, string stackTrace)
		{
			if (type != LogType.Log || s_verbose)
				Console.Error.WriteLine("[" + type + "] " + message + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
			Application.RaiseLog(message, stackTrace, type);
		}

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message), ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), ""); }
		public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), ""); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarningFormat(format, args); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), ""); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), ""); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogErrorFormat(format, args); }
		public static void LogException(Exception exception) { s_logger.LogException(exception, null); }
		public static void LogException(Exception exception, Object context) { s_logger.LogException(exception, context); }
		public static void LogAssertion(object message) { Write(LogType.Assert, Str(message), ""); }
		public static void LogAssertion(object message, Object context) { LogAssertion(message); }

		public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, string message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, Object context) { if (!condition) LogAssertion("Assertion failed"); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, string message, Object context) { if (!condition) LogAssertion(message); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) LogAssertion(string.Format(format, args)); }
		public static void AssertFormat(bool condition, Object context, string format, params object[] args) { if (!condition) LogAssertion(string.Format(format, args)); }

		public static void Break() { }
		public static void DebugBreak() { }
		public static void ClearDeveloperConsole() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}
}
