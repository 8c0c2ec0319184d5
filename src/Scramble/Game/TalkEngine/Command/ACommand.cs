/*
 * Script command "A" shows the next-page icon, then waits for a tap; on the tap it clears the
 * message window and only then lets the base class continue to the next command.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Data;	//Common
using Scramble.Game.TalkEngine.Common;	//Common
using Scramble.Game.TalkEngine.Display;	//Common

namespace	Scramble.Game.TalkEngine.Command
{

	/// <summary>
	/// Aコマンド
	/// メッセージを消去し、次コマンドの実行
	/// </summary>
	public class ACommand : AbstractCommand
	{
		public const	string COMMAND_NAME = "A";

		public ACommand() : base()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		///--------------------------------------------------------------
		public override void SetData( ScriptData data )
		{
			base.SetData( data );
		}
		///--------------------------------------------------------------
		public override void Execute (TextManager text, ResourceManager res, DisplayManager disp)
		{
			// The message component may be absent, so the icon is set only when Unity reports it
			// as present.
			if(disp.window.message)
				disp.window.message.nextPageIconDisplay = true;
			
			//	Aコマンド実行中のタップを待機
			disp.input.Tap(()=>
			{
				if(disp.window.message)
					disp.window.message.Clear();
				
				// Calling base.Execute inside the tap callback is what holds the script on this
				// command until the player taps.
				base.Execute( text, res, disp );
			});
		}
	}
}
