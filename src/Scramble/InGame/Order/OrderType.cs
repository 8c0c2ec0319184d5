/*
 * Kinds of order that can be applied to the board.
 */
namespace Scramble.InGame.Order
{
	/// <summary>
	/// 盤面への命令の種類
	/// </summary>
	public enum OrderType
	{
		USE_CARD,
		SELECT_CARD,
		ANIM_EVENT_TRIGGER,
		USE_US,
	}
}
