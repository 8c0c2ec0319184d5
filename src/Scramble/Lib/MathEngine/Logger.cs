/*
 * Sends math-engine debug results to the Unity console.
 */
namespace Scramble.Lib.MathEngine
{
	/// <summary>
	/// 式の解析・計算結果のデバッグ出力.
	/// </summary>
	public static class Logger
	{
		public static void LogDebugResult(string message)
		{
			UnityEngine.Debug.Log(message);
		}
	}
}
