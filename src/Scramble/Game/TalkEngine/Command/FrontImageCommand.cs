/*
 * Places a front image. SetData reads the image label, position, depth, pivot and an optional
 * unique name. Execute fetches the sprite and registers it with the sprite display under that
 * name, then finishes.
 */
using Scramble.Game.TalkEngine.Common;
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
	public class FrontImageCommand : AbstractCommand
	{
		private string m_label;

		private int m_depth;

		private Vector2 m_pos = Vector2.zero;

		private string m_uniqueName;

        private Vector2 m_pivot = Vector2.one * 0.5f; // 0.5は中心

		public const string COMMAND_NAME = "FrontImage";

		public FrontImageCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_label = data.param1;
	
			int x, y;
	
			// Both coordinates must parse or the position stays at zero; for example, "120" with
			// an empty param3 leaves (0,0).
			if (int.TryParse(data.param2, out x) && int.TryParse(data.param3, out y))
			{
				m_pos = new Vector2(x, y);
			}	

			int depth;

			// The depth stays 0 when param4 is not an integer.
			if (int.TryParse(data.param4, out depth))
			{
				m_depth = depth;
			}

            // Each pivot axis falls back on its own to the default value.
            float pivotX = TalkEngineUtility.ToFloat(data.param5, m_pivot.x);
            float pivotY = TalkEngineUtility.ToFloat(data.param6, m_pivot.y);
            m_pivot = new Vector2(pivotX, pivotY);
		
			m_uniqueName = data.param7;

			// Without param7 the label doubles as the name, so ClearFront and VisibleFront can
			// refer to the image by its label.
			if (string.IsNullOrEmpty(m_uniqueName))
			{
				m_uniqueName = m_label;
			}

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			Sprite img = res.GetImage(m_label);
            
			disp.sprite.SetFrontImage(img, m_uniqueName, m_pos, m_depth, m_pivot);			
            
			base.Execute(text, res, disp);
		}
	}
}
