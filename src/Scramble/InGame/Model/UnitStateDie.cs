/*
 * Holds a dead unit until it can be removed. Each update adds TimeManager.RESOLUTION_MSEC to a
 * counter and sets isEndDeadAnimation once the counter reaches 4000, or at once when the unit has
 * no view. CAMP and FORT units stay in this state without the flag ever being set.
 */
using Unity.IL2CPP.CompilerServices;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

namespace Scramble.InGame.Model
{
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateDie : UnitStateBase
    {
        // 死んでからの待ち時間
        private int m_dieCount;

        // 自拠点等のは消さない
        private bool m_isNotDelete;

        /// <summary>
        /// Compared against m_dieCount, which grows by TimeManager.RESOLUTION_MSEC on each update.
        /// </summary>
        private int m_waitTime = 4000;
        public UnitStateDie(Unit owner, InGameController controller) 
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

            // The counter has already advanced before this check, which only shortcuts units
            // without a view.
            if(owner.unitViewInfo.view == null) {
                owner.unitHelth.isEndDeadAnimation = true;
                return;
            }

            // 待ち時間が来たら削除する
            if (m_dieCount >= m_waitTime) {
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
