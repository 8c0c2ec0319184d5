namespace Scramble.InGame.View
{
	/// <summary>
	/// リザルトカットインの種類: the animator reads it as an int
	/// </summary>
	public enum ResultType
	{
		WIN,
		LOSE,
		Draw,
	}

	/// <summary>
	/// ResultCountView の演出段階: タイムアップ表示 → リザルト表示
	/// </summary>
	public enum AnimationState
	{
		None,
		TimeUp,
		ResultIn,
	}
}
