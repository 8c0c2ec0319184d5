namespace Scramble.Game.Master
{
	/// <summary>
	/// UserQuestDetailData.status の値. 1 は未クリア, それ以外はクリア済み.
	/// </summary>
	public enum eQuestDetailStatus
	{
		INCOMPLETE = 1,
	}
}
