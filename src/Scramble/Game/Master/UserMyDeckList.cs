/*
 * Deck list whose UpdateCardData forwards to UpdateCardData on every stored entry, casting each
 * dictionary value to UserMyDeckData.
 */
namespace Scramble.Game.Master
{
    public class UserMyDeckList : AbstractUserDeckList
    {
        public UserMyDeckList()
        {
                
        }

        public void UpdateCardData () {
            foreach( UserMyDeckData data in dictionary.Values) {
                data.UpdateCardData();
            }
        }
    }
}
