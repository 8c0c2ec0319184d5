/*
 * Line-feed command: adds a line break to the message window's text and finishes at once, so any
 * text that follows starts on a new line.
 */
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class RCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "R";

		public RCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.window.message.AddLineFeed();

			base.Execute(text, res, disp);
		}
	}
}
