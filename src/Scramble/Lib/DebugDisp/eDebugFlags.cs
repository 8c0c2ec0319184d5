namespace Scramble.Lib.DebugDisp
{
	/// <summary>
	/// Debug flags; the value is the index into ScrambleDebugManager's flag table and the order
	/// matches ScrambleDebugMenuFlags' descriptions.
	/// </summary>
	public enum eDebugFlags
	{
		/// <summary>強制お知らせを無効化します</summary>
		DisableForceInfo = 0,
		/// <summary>初回チュートリアルを何度でも再生します</summary>
		RepeatFirstTutorial = 1,
	}
}
