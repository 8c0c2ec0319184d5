/*
 * Switches the message window to "DefaultWindow" whatever the parameters are, then runs
 * NameCommand's execution. SetData only forwards to NameCommand.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Const;

namespace Scramble.Game.TalkEngine.Command
{
	public class WindowCommand : NameCommand
	{
		public const string COMMAND_NAME = "Window";
		
		public WindowCommand() 
		{
			executeType = ExecuteType.IMMEDIATELY;
		}
		
		public override void SetData(ScriptData data)
		{
			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.window.ChangeWindow("DefaultWindow");
			base.Execute (text, res, disp);
		}
	}
}
