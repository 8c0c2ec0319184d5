/*
 * Keeps a unit in place, and its only update work is turning toward a locked-on target once the
 * spawn wait has passed. It always reports that it may change state.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;

namespace Scramble.InGame.Model
{
    using Unity.IL2CPP.CompilerServices;

    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateIdle : UnitStateBase
    {
        public UnitStateIdle(Unit owner, InGameController controller) 
            : base(owner, controller)
        {
        }


        /// <summary>
        /// ユニットを更新
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        public override void ProcUnit(Unit owner, InGameController controller)
        {
            // ロックオン中ならターゲットに向く
            if (owner.timeCount > owner.GetSpawnWaitTime() && owner.unitAttack.IsLockOn(owner, controller) && owner.unitAttack.rotateFace) {
                // Turning starts only once timeCount is strictly greater than the spawn wait. The
                // vector is the raw difference to the target and is not normalized.
                F32Vector2 differ = owner.unitAttack.targetUnit.unitBody.position - owner.unitBody.position;
                owner.unitMove.direction = differ;
            }
        }

        /// <summary>
        /// 次の状態への移行を確認する。
        /// Idle状態は常に待っているので待っていると、移動ユニットは待機している。
        /// </summary>
        /// <returns></returns>
        public override bool IsChangeNext()
        {
            return true;
        }
    }
}
