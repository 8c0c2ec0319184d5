/*
 * Single-quest plate with no behaviour beyond the shared base plate.
 */
namespace Scramble.Game.SelectDeck
{
    public class SingleQuestPlate : AbstractQuestPlate
    {
    }
}
