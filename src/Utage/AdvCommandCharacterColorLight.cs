/*
 * Tints characters. BaseFade parses the color (Arg1), the duration (Arg6) and the wait mode, and
 * StartFade passes them to the scene's color handle, completing the command from its callback.
 */
using Norberex.BaseSystem.AB;
using UnityEngine;

namespace Utage
{
    [AdvCommandInfo("CharaColorLight", 0, 0, 2, 0, 2, 0, 3, 0, 4, 0, "キャラの色を設定")]
    public class AdvCommandCharacterColorLight : BaseFade
    {
        public AdvCommandCharacterColorLight(StringGridRow row) : base(row)
        {

        }

        protected override void StartFade(AdvEngine engine, AdvScenarioThread thread)
        {
            m_sceneRoot.ScenarioColorHandle.SetUpCharacter(m_color, m_timer, () =>
            {
                OnComplete(thread);
            });
        }
    }
}
