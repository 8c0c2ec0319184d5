/*
 * Queued command that ends the current line: it hides the message and the window, returns the
 * speaker to idle, tells the actor layer to change line, and then finishes.
 */
using Scramble.Game.TalkEngine.Display;

namespace Scramble.Game.TalkEngine.Command
{
	public class ChangeLineCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "ChangeLine";

		public ChangeLineCommand()
		{
			executeType = ExecuteType.QUEUE;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.window.message.ShowMessage(false);
			disp.window.ShowWindow(false, null);

			// speaker can be null, because NameCommand stores whatever GetActor returns.
			if (disp.window.message.speaker != null)
			{
				disp.window.message.speaker.Idle();
			}

			disp.actorLayer.ChangeLine();

			OnFinish();
		}
	}
}
