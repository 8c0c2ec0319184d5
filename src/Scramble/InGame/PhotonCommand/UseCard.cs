/*
 * UseCommand of type UseCard whose use-id slot holds the deck card index, exposed as cardIndex.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class UseCard : UseCommand
	{
		public UseCard( int user , int deckCardIdx , int x , int z) : base( PhotonCommandType.CommandType.UseCard, user , deckCardIdx , x ,z)
		{
		}

		public UseCard(int[] data) : base( data )
		{
		}

		public int cardIndex
		{
			get { return useId; }
			set { useId = value; }
		}
	}
}
