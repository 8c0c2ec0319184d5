/*
 * Switches the message window to the one keyed by param1, optionally overrides its text color with
 * param2, and finishes at once.
 */
using Scramble.Game.TalkEngine.Data;
using UnityEngine;

namespace Scramble.Game.TalkEngine.Command
{
    public class CustomWindowCommand : AbstractCommand
    {
        public string key { get; private set; }
		/// <summary>
		/// Stays null unless param2 parses, and null lets the window keep its own text color.
		/// </summary>
		private Color? m_textColor = null;

		public const string COMMAND_NAME = "CustomWindow";

        public CustomWindowCommand()
        {
            executeType = ExecuteType.IMMEDIATELY;
        }

        public override void SetData(ScriptData data)
        {
            key = data.param1;

            // カスタム色指定は#RRGGBBで指定
            Color col;
            // When parsing fails, m_textColor is left as it was.
            if (ColorUtility.TryParseHtmlString(data.param2, out col))
            {
                m_textColor = col;
            }

            base.SetData(data);
        }

        public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
        {
            disp.window.ChangeWindow(key, m_textColor);

            base.Execute(text, res, disp);
        }
    }
}
