/*
 * Preset flash chosen by the index in param1. Both presets flash in instantly, fade out over 300
 * with no hold, and finish from the flash callback. Index 1 flashes once; index 2 uses the count
 * from param3.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class FlashCommand : AbstractCommand
	{
		private int m_index;

		private Color m_color = Color.white;

		private int m_count = -1;

		public const string COMMAND_NAME = "Flash";

		public FlashCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			base.SetData(data);

			m_index = TalkEngineUtility.ToInt(data.param1, 0);
			m_color = TalkEngineUtility.ToColor(data.param2, Color.white);
			// The count is -1 when param3 is missing or not an integer.
			m_count = TalkEngineUtility.ToInt(data.param3, -1);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// Only indices 1 and 2 are handled here.
			switch(m_index)
			{            
			case 1:
				{
					disp.Flash(m_color, 0f, 300f, 0, 1, () => {
						base.Execute(text, res, disp);
					});
				}
				break;
				
			case 2:
				{
					disp.Flash(m_color, 0f, 300f, 0, m_count, () => {
						base.Execute(text, res, disp);
					});
				}
				break;
			}
		}
	}
}
