/*
 * Pauses the script for a time given in milliseconds. The base Execute runs only from the
 * DisplayManager.Wait callback, so the script advances after the wait ends.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using Scramble.Game.TalkEngine.Const;

namespace Scramble.Game.TalkEngine.Command
{
	public class WaitCommand : AbstractCommand
	{
		public const string COMMAND_NAME = "Wait";

		private float m_waitTimeSec;

		public WaitCommand() 
		{
			executeType = ExecuteType.IMMEDIATELY;
		}
		
		public override void SetData(ScriptData data)
		{
			base.SetData(data);
			// The value is converted from milliseconds to seconds, for example "1500" becomes 1.5.
			// A missing or unparsable value gives 0.
			m_waitTimeSec = TalkEngineUtility.ToFloat(data.param1) / 1000.0f;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.Wait (m_waitTimeSec, () => {
				ExecuteBase(text,res,disp);
			});
		}

		/// <summary>
		/// Lets the wait callback run the base Execute once the wait finishes.
		/// </summary>
		private void ExecuteBase(TextManager text, ResourceManager res, DisplayManager disp){
			base.Execute (text, res, disp);
		}
	}
}
