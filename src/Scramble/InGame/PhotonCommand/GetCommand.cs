/*
 * UseCommand of type GetCommand whose use id, x and z stay 0; only user and commandNo carry data.
 */
namespace Scramble.InGame.PhotonCommand
{
	public class GetCommand : UseCommand
	{
		public GetCommand(int user , int command_no) : base(PhotonCommandType.CommandType.GetCommand , user , 0 , 0 , 0)
		{
			this.commandNo = command_no;
		}

		public GetCommand(int[] data) : base(data)
		{
		}
	}
}
