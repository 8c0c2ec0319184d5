namespace Scramble.Lib.Util
{
	/// <summary>
	/// 表示フレームの時間: the views count their timers in frames of a 60 fps display
	/// </summary>
	public static class FrameTimer
	{
		public const int FRAME_TIME_MS = 1000 / 60;
	}
}
