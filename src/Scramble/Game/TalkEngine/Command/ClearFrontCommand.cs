/*
 * Removes front images. With no label in param1 it clears all of them; otherwise it only hides the
 * image registered under that label.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class ClearFrontCommand : AbstractCommand
	{
		private string m_label;

		public const string COMMAND_NAME = "ClearFront";

		public ClearFrontCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
            // Null and empty both count as no label, so an empty param1 clears every front image
            // instead of targeting a blank name.
            if (string.IsNullOrEmpty(m_label))
            {
                disp.sprite.ClearFrontImages();
            }
            else
            {
                disp.sprite.SetVisibleFrontImage(m_label, false);
            }
				
			base.Execute(text, res, disp);
		}
	}

}
