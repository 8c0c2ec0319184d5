/*
 * Replaces the engine's logging, assertion and debug-drawing calls with empty static methods of
 * the same signatures, so existing call sites compile but do nothing. The class sits in the global
 * namespace, so an unqualified Debug in code that imports UnityEngine resolves to this class and
 * not the engine one. Every stub carries Conditional("DEBUG"): when that symbol is not defined,
 * the compiler drops both the calls and the evaluation of their arguments, and when it is defined,
 * the empty bodies still do nothing. Only logger reaches the real engine, and isDebugBuild always
 * reports false.
 */
using System.Diagnostics;
using System;
using Object = UnityEngine.Object;
using UnityEngine;

public class Debug
{
	/// <summary>
	/// Setting it only stores the value, and nothing in this class reads it.
	/// </summary>
	public static bool developerConsoleVisible { get; set; }

	/// <summary>
	/// A false condition is ignored as well; no Assert overload here throws, logs or stops
	/// execution.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Assert(bool condition)
	{
	}

	[Conditional("DEBUG")]
	public static void Assert(bool condition, string message)
	{
	}

	[Conditional("DEBUG")]
	public static void Assert(bool condition, object message)
	{
	}

	[Conditional("DEBUG")]
	public static void Assert(bool condition, Object context)
	{
	}

	[Conditional("DEBUG")]
	public static void Assert(bool condition, string message, Object context)
	{
	}

	[Conditional("DEBUG")]
	public static void Assert(bool condition, object message, Object context)
	{
	}

	/// <summary>
	/// The Obsolete attribute has its error flag set to true, so any call to this overload fails to
	/// compile and directs callers to AssertFormat.
	/// </summary>
	[Conditional("DEBUG"), Obsolete("Assert(bool, string, params object[]) is obsolete. Use AssertFormat(bool, string, params object[]) (UnityUpgradable) -> AssertFormat(*)", true)]
	public static void Assert(bool condition, string format, params object[] args)
	{
	}
	[Conditional("DEBUG")]
	public static void AssertFormat(bool condition, string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void AssertFormat(bool condition, UnityEngine.Object context, string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void Break()
	{
	}

	[Conditional("DEBUG")]
	public static void ClearDeveloperConsole()
	{
	}

	[Conditional("DEBUG")]
	public static void DebugBreak()
	{
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
	{
	}

	/// <summary>
	/// The DefaultValue attributes only record defaults as metadata and do not make the parameters
	/// optional, so callers must still pass all five arguments or use a shorter overload.
	/// </summary>
	[Conditional("DEBUG")]
	public static void DrawLine(Vector3 start, Vector3 end, [UnityEngine.Internal.DefaultValue("Color.white")] Color color, [UnityEngine.Internal.DefaultValue("0.0f")] float duration, [UnityEngine.Internal.DefaultValue("true")] bool depthTest)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
	}

	[Conditional("DEBUG")]
	public static void DrawRay(Vector3 start, Vector3 dir, [UnityEngine.Internal.DefaultValue("Color.white")] Color color, [UnityEngine.Internal.DefaultValue("0.0f")] float duration, [UnityEngine.Internal.DefaultValue("true")] bool depthTest)
	{
	}

	/// <summary>
	/// Hard-coded to false in every build, so code that branches on it always takes the non-debug
	/// path.
	/// </summary>
	public static bool isDebugBuild
	{ 
		get {
			return false;
		}
	}

	/// <summary>
	/// Returns the engine's own logger, so messages sent through it are not silenced the way the
	/// Log methods below are.
	/// </summary>
	public static UnityEngine.ILogger logger
	{
		get {
			return UnityEngine.Debug.logger;
		}
	}

	[Conditional("DEBUG")]
	public static void Log(object message)
	{
	}

	[Conditional("DEBUG")]
	public static void Log(object message, UnityEngine.Object context)
	{
	}

	[Conditional("DEBUG")]
	public static void LogAssertion(object message)
	{
	}

	[Conditional("DEBUG")]
	public static void LogAssertion(object message, Object context)
	{
	}

	[Conditional("DEBUG")]
	public static void LogAssertionFormat(string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void LogAssertionFormat(Object context, string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void LogError(object message)
	{
	}

	[Conditional("DEBUG")]
	public static void LogError(object message, Object context)
	{
	}

	[Conditional("DEBUG")]
	public static void LogErrorFormat(string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void LogErrorFormat(Object context, string format, params object[] args)
	{
	}

	/// <summary>
	/// The exception is discarded without being reported.
	/// </summary>
	[Conditional("DEBUG")]
	public static void LogException(Exception exception)
	{
	}

	[Conditional("DEBUG")]
	public static void LogException(Exception exception, Object context)
	{
	}
		
	[Conditional("DEBUG")]
	public static void LogFormat(string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void LogFormat(Object context, string format, params object[] args)
	{
	}

	[Conditional("DEBUG")]
	public static void LogWarning(object message)
	{
	}

	[Conditional("DEBUG")]
	public static void LogWarning(object message, Object context)
	{
	}

	[Conditional("DEBUG")]
	public static void LogWarningFormat(string format, params object[] args)
	{
	}
	
	[Conditional("DEBUG")]
	public static void LogWarningFormat(Object context, string format, params object[] args)
	{
	}
}
