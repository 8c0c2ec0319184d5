/*
 * Sends a named trigger to a cut-in shown as a 3D prefab and can wait for it to finish. DoCommand
 * finds the cut-in by the label in Arg1 and calls CutinHandle.DoTrigger with Arg2. The trigger's
 * callback sets m_isFinish.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    /// <summary>
    /// カットイン操作コマンド。
    /// </summary>
    [AdvCommandInfo("CutinTrigger", 2, 0, 5, 0, 5, 0, 5, 0, 6, 0, "カットインを操作")]
    public class AdvCommandCutinTrigger : AdvCommand
    {
        /// <summary>
        /// カットインのCharaLabel
        /// </summary>
        string m_cutinName;
        /// <summary>
        /// 操作名
        /// </summary>
        string m_triggerName;
        /// <summary>
        /// 待つかどうか
        /// </summary>
        bool m_isWait;
        /// <summary>
        /// Set by the trigger callback and read by Wait.
        /// </summary>
        bool m_isFinish;

        public AdvCommandCutinTrigger(StringGridRow row, AdvSettingDataManager dataManager) : base(row)
        {
            m_cutinName = ParseCell<string>(AdvColumnName.Arg1);
            m_triggerName = ParseCell<string>(AdvColumnName.Arg2);
            // Only the exact value "Finish" in WaitType makes Wait block; any other value runs
            // without waiting.
            m_isWait = "Finish" == ParseCellOptional(AdvColumnName.WaitType, string.Empty);
        }

        public override void DoCommand(AdvEngine engine)
        {
            // Starts as finished so a non-3D cut-in never blocks. It is cleared only when a
            // trigger is actually sent.
            m_isFinish = true;
            AdvGraphicObject cutinObj = engine.GraphicManager.CharacterManager.FindObject(m_cutinName);
            if (cutinObj.TargetObject is AdvGraphicObject3DPrefab)
            {
                AdvGraphicObject3DPrefab prefab = cutinObj.TargetObject as AdvGraphicObject3DPrefab;
                var cutinHandle = prefab.CurrentObject.GetComponent<CutinHandle>();
                m_isFinish = false;
                cutinHandle.DoTrigger(m_triggerName, () => OnFinish(engine));
            }
        }

        void OnFinish(AdvEngine engine)
        {
            m_isFinish = true;
        }

        public override bool Wait(AdvEngine engine)
        {
            if(m_isWait)
            {
                return !m_isFinish;
            }
            return false;
        }
    }
}
