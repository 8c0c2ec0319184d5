/*
 * Plays a movie through the engine's movie manager and holds the scenario while it plays. Arg1 is
 * required; it gives a path under Scenario/ without extension, and ".usm" is appended.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    [AdvCommandInfo("CRIMovie", 2, 0, 4, 0, 4, 0, 4, 0, 5, 0, "CRIムービー再生")]
    public class AdvCommandCRIMovie : AdvCommand
    {
        /// <summary>
        /// ムービーのパス
        /// </summary>
        string m_moviePath;

        public AdvCommandCRIMovie(StringGridRow row, AdvSettingDataManager dataManager) : base(row)
        {
            m_moviePath = ParseCell<string>(AdvColumnName.Arg1);
        }

        public override void DoCommand(AdvEngine engine)
        {
            engine.MovieManager.Play("Scenario/"+m_moviePath+".usm");
        }

        /// <summary>
        /// Returning true keeps the command waiting, so the scenario advances only once IsPlaying
        /// goes false.
        /// </summary>
        public override bool Wait(AdvEngine engine)
        {
            bool result = engine.MovieManager.IsPlaying();
            return result;
        }
    }
}
