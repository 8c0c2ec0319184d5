/*
 * Performs the same timed removal as UnitStateDie, for units killed by forced death. After
 * WAIT_TIME milliseconds, counted in TimeManager.RESOLUTION_MSEC steps, it turns off the
 * forced-death effect on the view and sets isEndDeadAnimation. Units without a view get the flag
 * at once, and CAMP and FORT units never get it.
 */
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateForcedDie : UnitStateBase
    {
        // 死んでからの待ち時間
        private int m_dieCount;
        
        // 待ち時間
        public const int WAIT_TIME = 4000;

        // 自拠点等のは消さない
        private bool m_isNotDelete;
        public UnitStateForcedDie(Unit owner, InGameController controller)
            : base(owner, controller)
        {
            // 自拠点等のは消さない
            if (owner.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP
                || owner.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT) {
                m_isNotDelete = true;
            }
            m_dieCount = 0;
        }

        /// <summary>
        /// ユニットを更新
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        public override void ProcUnit(Unit owner, InGameController controller)
        {
            // 海拠点等は何もしない
            if (m_isNotDelete) {
                return;
            }

            m_dieCount += TimeManager.RESOLUTION_MSEC;

            // A missing view ends the wait at once, and DisableForceDeadEffect is not called.
            if(owner.unitViewInfo.view == null) {
                owner.unitHelth.isEndDeadAnimation = true;
                return;
            }

            // 待ち時間が来たら削除する
            if (m_dieCount >= WAIT_TIME) {
                // The effect is turned off on the same update that the flag is set.
                owner.unitViewInfo.view.DisableForceDeadEffect(controller.viewManager);
                owner.unitHelth.isEndDeadAnimation = true;
            }
        }
        /// <summary>
        /// 次の状態への移行を確認する(ない)
        /// </summary>
        /// <returns></returns>
        public override bool IsChangeNext()
        {
            // Returns false in every case, so this state never asks to be left.
            return false;
        }
    }
}
