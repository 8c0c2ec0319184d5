/*
 * Script command "BgFill" parses a colour and a duration and asks the background to fill with that
 * colour over that time, then continues at once.
 */
using UnityEngine;
using Scramble.Game.TalkEngine.Data;	//Common
using Scramble.Game.TalkEngine.Common;	//Common
using Scramble.Game.TalkEngine.Display;	//Common
using Scramble.Game;
using Scramble.Game.Sound;
using Norberex.BaseSystem.Sound;
using Scramble.Game.LocalSetting;

namespace	Scramble.Game.TalkEngine.Command
{
	/// <summary>
	/// BGフィルコマンド
	/// 背景を単色(αあり)で塗りつぶす。
	/// </summary>
	public class BgFillCommand : AbstractCommand
	{
		public const	string COMMAND_NAME = "BgFill";

		private float m_durationSec = 0.0f;
		private Color m_color = Color.black;	//初期値は黒

		public BgFillCommand() : base()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			Color color = Color.black;
			// If param1 is not a valid HTML colour string, m_color keeps its previous value, which
			// is black on a new command.
			if (ColorUtility.TryParseHtmlString(data.param1, out color))
			{
				m_color = color;
			}

			// param2 is in milliseconds with 0 as the fallback: "500" gives 0.5 seconds.
			m_durationSec = TalkEngineUtility.ToFloat (data.param2, 0) / 1000f;

			base.SetData(data);
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			disp.bg.SetBgFill( m_color, m_durationSec );

			base.Execute(text, res, disp);
		}
	}
}
