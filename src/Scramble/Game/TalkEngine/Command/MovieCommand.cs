/*
 * Plays the movie named in param1 on the background display and signals completion only from the
 * callback passed to StartMovie.
 */
using Scramble.Game.TalkEngine.Data;

namespace Scramble.Game.TalkEngine.Command
{
	public class MovieCommand : AbstractCommand
	{
		public MovieCommand()
		{
			executeType = ExecuteType.IMMEDIATELY;
		}

		public const string COMMAND_NAME = "Movie";

		private string m_movie;

		public override void SetData(ScriptData data)
		{
			m_movie = data.param1;
		}

		public override void Execute(TextManager text, ResourceManager res, DisplayManager disp)
		{
            disp.bg.StartMovie(res.GetMovieData(m_movie), false, () => {
				OnFinish();
			});

		}

	}
}
