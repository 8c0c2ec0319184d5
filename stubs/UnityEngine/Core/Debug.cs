// Stands in for Unity's engine core: UnityEngine.Debug and its logger (errors and warnings to stderr; logs only when SCRAMBLE_LOG=1).
using System;
using System.Diagnostics;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public interface ILogHandler
	{
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; }
		public ILogHandler logHandler { get; }
		public void LogException(Exception exception, Object context) { logHandler.LogException(exception, context); }
	}

	public static partial class Debug
	{
		static readonly bool s_verbose = Environment.GetEnvironmentVariable("SCRAMBLE_LOG") == "1";

		class Handler : ILogHandler
		{
			public void LogException(Exception exception, Object context)
			{
				// The context object is ignored here, unlike Unity, which ties the console entry
				// to it.
				Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
			}
		}

		static readonly Logger s_logger = new Logger(new Handler());

		public static ILogger logger { get { return s_logger; } }

		static void Write(LogType type, string message, string stackTrace)
		{
			if (type != LogType.Log || s_verbose)
				Console.Error.WriteLine("[" + type + "] " + message + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
		}

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message), ""); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), ""); }
		public static void LogException(Exception exception) { s_logger.LogException(exception, null); }
		public static void LogException(Exception exception, Object context) { s_logger.LogException(exception, context); }
	}
}
