/*
 * Plays the exit animation of a 3D prefab cut-in found by its label (Arg1). Once the animation
 * finishes, the cut-in is faded out with zero time, so it disappears immediately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    /// <summary>
    /// カットイン退場コマンド。
    /// </summary>
    [AdvCommandInfo("ExitCutin", 1, 0, 2, 0, 3, 0, 3, 0, 4, 0, "カットインを退場")]
    public class AdvCommandExitCutin : AdvCommand
    {
        /// <summary>
        /// カットインのCharaLabel
        /// </summary>
        string m_cutinName;
        bool m_isWait;

        bool m_isFinish;

        public AdvCommandExitCutin(StringGridRow row, AdvSettingDataManager dataManager) : base(row)
        {
            m_cutinName = ParseCell<string>(AdvColumnName.Arg1);
            // Only WaitType "Finish" makes Wait block until the exit callback.
            m_isWait = "Finish" == ParseCellOptional(AdvColumnName.WaitType, string.Empty);
        }

        public override void DoCommand(AdvEngine engine)
        {
            // Starts as finished. For a non-prefab cut-in nothing is played and FadeOut is never
            // called.
            m_isFinish = true;
            AdvGraphicObject cutinObj = engine.GraphicManager.CharacterManager.FindObject(m_cutinName);
            if (cutinObj.TargetObject is AdvGraphicObject3DPrefab)
            {
                AdvGraphicObject3DPrefab prefab = cutinObj.TargetObject as AdvGraphicObject3DPrefab;
                var cutinHandle = prefab.CurrentObject.GetComponent<CutinHandle>();
                m_isFinish = false;
                cutinHandle.DoExit(() => OnFinish(engine));
            }

        }

        void OnFinish(AdvEngine engine)
        {
            m_isFinish = true;
            engine.GraphicManager.CharacterManager.FadeOut(m_cutinName, 0);
        }

        public override bool Wait(AdvEngine engine)
        {
            if (m_isWait)
            {
                return !m_isFinish;
            }
            return false;
        }
    }
}
