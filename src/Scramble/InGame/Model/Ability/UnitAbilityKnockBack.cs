/*
 * Pushes the unit the owner has just damaged. SolveAbility scales a configured distance by the
 * target's weight, switches the target into UnitStateKnockBack, and fills in that state's speed
 * and normalized direction. The direction either points away from the owner or is one of eight
 * fixed vectors. Fixed vectors are mirrored for owners on the board's NEGATIVE side.
 */
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityKnockBack : UnitAbilityBase
    {
        /// <summary>
        /// Base push, three times parameter 1, scaled down by the target's weight on each call.
        /// </summary>
        private PRIVAVO.Unity.FixedPoint.FFloat64 m_distance;
        /// <summary>
        /// Read from parameter 0; a value outside 0 to 8 leaves moveVector at its zero start.
        /// </summary>
        private int m_direction; // 0: 攻撃対象, 1～8: テンキー準拠

        public UnitAbilityKnockBack(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_distance = abilityRecord.GetParameterFx(1) * 3;   // 現段階では1スクエア=ユニットが進むスピード。
            m_direction = abilityRecord.GetParameterFx(0).IntValue;
        }

        public override void SolveAbility(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            // 変数取得
            PRIVAVO.Unity.FixedPoint.FFloat64 distance = m_distance;

            // 設定上無限教えないので、割合で求める
            PRIVAVO.Unity.FixedPoint.FFloat64 damageTargetUnitWeight = new PRIVAVO.Unity.FixedPoint.FFloat64(1000 - owner.unitAttack.damageTargetUnit.unitBody.weight); // ターゲットの重さ
            // Weight counts against 1000: a weight of 1000 or more gives a factor of zero or less
            // and cancels the push before any state change.
            if (damageTargetUnitWeight <= 0)
            {
                return;
            }
            damageTargetUnitWeight /= 1000;
            // Example: parameter 100 gives a distance of 300, and a target weight of 400 gives a
            // factor of 0.6, so the push becomes 180.
            distance *= damageTargetUnitWeight; // 割合で移動距離を計算

            // ターゲットを吹っ飛ばす
            owner.unitAttack.damageTargetUnit.currentState = UnitStateChanger.GetState(owner.unitAttack.damageTargetUnit, controller, typeof(UnitStateKnockBack));
            UnitStateKnockBack enemyState = owner.unitAttack.damageTargetUnit.currentState as UnitStateKnockBack;
            // A distance of 180 gives a speed of 1.8; the state is read back from currentState
            // right after being set so its fields can be filled in.
            enemyState.moveSpeed = (PRIVAVO.Unity.FixedPoint.FFloat32)(distance / 100); // スピード。1秒間に100ピクセル動いた時に dynamicTime = 1000 / framerate * 15 - deltatime となるように調整。

            // 方向の決定
            PRIVAVO.Unity.FixedPoint.F32Vector2 moveVector = PRIVAVO.Unity.FixedPoint.F32Vector2.kZero; // 移動方向の初期化
            switch (m_direction)
            {
                /*
                 * 以下テンキーと対応
                 * モニター方向が11
                 */
                case 0: // ターゲット指定
                    // Target position minus owner position points away from the owner, so the
                    // target is pushed straight back from the attacker.
                    moveVector = owner.unitAttack.damageTargetUnit.unitBody.position - owner.unitBody.position; // 敵ユニットへの方向ベクトル
                    break;
                case 1:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(-1, 1);
                    break;
                case 2:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(0, 1);
                    break;
                case 3:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(1, 1);
                    break;
                case 4:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(-1, 0);
                    break;
                case 5:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(1, 0);
                    break;
                case 6:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(-1, -1);
                    break;
                case 7:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(0, -1);
                    break;
                case 8:
                    moveVector = new PRIVAVO.Unity.FixedPoint.F32Vector2(1, -1);
                    break;

            }
            // 倒した人がHOMEと対になっているなら反転させる
            if (Utility.GetBoardAbsoluteLocation(owner.unitCreateInfo.ownerType) == Board.AbsoluteLocation.NEGATIVE && m_direction != 0)
            {
                // Fixed directions are mirrored for an owner on the NEGATIVE side, so the same
                // parameter pushes the same way relative to each side; case 0 is already relative
                // and is left alone.
                moveVector.x *= -1;
                moveVector.y *= -1;
            }

            // 方向
            enemyState.moveVector = moveVector.Normalize();
        }
    }
}
