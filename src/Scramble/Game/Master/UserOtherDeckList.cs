/*
 * Deck list type that adds nothing to AbstractUserDeckList beyond its constructor.
 */
namespace Scramble.Game.Master
{
    public class UserOtherDeckList : AbstractUserDeckList
    {
        public UserOtherDeckList()
        {

        }
    }
}
