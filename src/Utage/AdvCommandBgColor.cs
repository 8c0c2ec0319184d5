/*
 * Changes the background to a flat color. BaseFade supplies the color (Arg1), the duration (Arg6)
 * and the wait mode. StartFade hands the current background object to the scene's color handle and
 * completes the command from its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Utage
{
    /// <summary>
    /// Command[背景の色を変える]。
    /// </summary>
    [AdvCommandInfo("BgColor", 0, 0, 2, 0, 2, 0, 3, 0, 4, 0, "背景の表示を色に変更")]
    public class AdvCommandBgColor : BaseFade
    {
        public AdvCommandBgColor(StringGridRow row) : base(row)
        {

        }

        protected override void StartFade(AdvEngine engine,AdvScenarioThread thread)
        {
            AdvGraphicObject bgDefault = engine.GraphicManager.BgManager.FindObject(engine.GraphicManager.BgSpriteName);

            m_sceneRoot.ScenarioColorHandle.SetUpBg(bgDefault, m_color, m_timer, () =>
            {
                OnComplete(thread);
            });
        }
    }
}
