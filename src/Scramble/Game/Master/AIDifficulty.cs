/*
 * AI strength levels, from VERY_WEAK at 0 up to STRONG at 3.
 */
namespace Scramble.Game.Master
{
	/// <summary>CPUの強さ (EnemyDecksMasterData.ai_level)</summary>
	public enum AIDifficulty
	{
		VERY_WEAK = 0,
		WEAK,
		NORMAL,
		STRONG,
	}
}
