/*
 * Ends the drama by calling OnEndDrama on the scenario scene root. The constructor looks that root
 * up in the scene once, when the command is built.
 */
using UnityEngine;

namespace Utage
{
    /// <summary>
    /// Command[ドラマを終了]。
    /// </summary>
    [AdvCommandInfo("EndDrama", 0, 0, 0, 0, 1, 0, 2, 0, 4, 0, "劇終了")]
    public class AdvCommandEndDrama : AdvCommand
    {
        private SceneRoot_ScenarioUtage m_sceneRoot;

        public AdvCommandEndDrama(StringGridRow row) : base(row)
        {
            m_sceneRoot = GameObject.FindObjectOfType<SceneRoot_ScenarioUtage>();
        }

        public override void DoCommand(AdvEngine engine)
        {
            m_sceneRoot.OnEndDrama();
        }
    }
}
