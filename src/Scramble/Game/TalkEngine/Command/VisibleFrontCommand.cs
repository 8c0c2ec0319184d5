/*
 * Shows or hides the front image registered under param1, optionally with a depth from param3,
 * then finishes.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class VisibleFrontCommand : AbstractCommand
	{
		private string m_label;

		private bool m_visible;

        /// <summary>
        /// Stays -1 when param3 is missing or not an integer, and is passed as is to
        /// SetVisibleFrontImage.
        /// </summary>
        private int m_depth = -1;

		public const string COMMAND_NAME = "VisibleFront";

		public VisibleFrontCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;

			bool visible;
			// bool.TryParse accepts only "true" or "false" in any letter case; anything else
			// leaves m_visible false.
			if (bool.TryParse(data.param2, out visible))
			{
				m_visible = visible;
			}

            int depth;
            if (int.TryParse(data.param3, out depth))
            {
                m_depth = depth;
            }

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
            disp.sprite.SetVisibleFrontImage(m_label, m_visible, m_depth);
			
			base.Execute(text, res, disp);
		}
	}

}
