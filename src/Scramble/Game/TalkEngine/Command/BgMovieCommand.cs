/*
 * Script command "BgMovie" hides the message window and starts a background movie, looping if
 * param2 parses as true, and finishes when the background calls OnFinish.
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
	/// BG ムービー出現コマンド
	/// 背景ムービーを指定して表示する
	/// </summary>
	public class BgMovieCommand : AbstractCommand
	{
		public const	string COMMAND_NAME = "BgMovie";

		private string m_movie;
		private bool m_isLoop;

		public BgMovieCommand() : base()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public override void SetData(ScriptData data)
		{
			m_movie = data.param1;

			bool result = false;

			// bool.TryParse accepts "true" or "false" in any letter case; anything else leaves
			// m_isLoop at its current value, false on a new command.
			if(bool.TryParse(data.param2, out result))
			{ 
				m_isLoop = result; 
			}

		} 

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
			// The message window is hidden before the movie starts so it does not cover the movie.
			disp.window.message.ShowMessage( false );

			disp.bg.StartMovie( res.GetMovieData(m_movie)
				, m_isLoop
				, OnFinish);
		}

	}
}
