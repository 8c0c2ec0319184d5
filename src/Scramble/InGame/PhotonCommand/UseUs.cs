/*
 * UseCommand of type UseUs whose use-id slot holds the id exposed as usId.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class UseUs : UseCommand
	{
		public UseUs( int user , int us_id , int x , int z) : base( PhotonCommandType.CommandType.UseUs , user , us_id , x , z)
		{
		}

		public UseUs(int[] data) : base( data )
		{
		}

		public int usId
		{
			get { return useId; }
			set { useId = value; }
		}
	}
}
