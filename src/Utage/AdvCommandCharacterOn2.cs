/*
 * Same as CharacterOn, but calls DoCommandCommon with directMotion true, so the body key is set as
 * a motion state rather than started.
 */
using UnityEngine;

namespace Utage
{
    [AdvCommandInfo("CharacterOn2", 1, 0, 7, 0, 7, 0, 7, 0, 8, 0, "キャラを表示")]
    public class AdvCommandCharacterOn2 : AdvCommandCharacterOn
    {
        public AdvCommandCharacterOn2(StringGridRow row, AdvSettingDataManager dataManager) : base(row, dataManager)
        {
        }

        public override void DoCommand(AdvEngine engine)
        {
            DoCommandCommon(engine, true);
        }
    }
}
