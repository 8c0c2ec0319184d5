namespace Scramble.InGame.Model
{
	using PRIVAVO.Unity.FixedPoint;

	/// <summary>
	/// レーンの横幅 (x の範囲)
	/// </summary>
	public struct LaneArea
	{
		public FFloat32 left;
		public FFloat32 right;
	}
}
