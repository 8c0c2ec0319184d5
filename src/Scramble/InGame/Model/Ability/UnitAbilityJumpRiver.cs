/*
 * Lets a unit leap over the river. The constructor marks the unit body as able to jump. Each
 * SolveAbility call asks IsCanJump whether the unit is moving or tracking, is on land, and has the
 * river within JUMP_RIVER_WIDTH ahead along its vertical heading. If so, the unit switches to
 * UnitStateJump and the ability voice and sound effect play.
 */
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityJumpRiver : UnitAbilityBase
    {
        /// <summary>川の幅</summary>
        public static PRIVAVO.Unity.FixedPoint.FFloat32 JUMP_RIVER_WIDTH = new PRIVAVO.Unity.FixedPoint.FFloat32(1) / 2;

        public UnitAbilityJumpRiver(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            // Set at construction, before any SolveAbility call, so the body is flagged as a
            // jumper from the moment the ability is built.
            owner.unitBody.isCanJump = true;
        }

        public override void SolveAbility(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            if (IsCanJump(owner, controller) == true)
            {
                // The state change comes first, and the voice and SE below play only on a call
                // where the jump actually starts.
                owner.currentState = UnitStateChanger.GetState(owner, controller, typeof(UnitStateJump));

                // ボイス再生
                if (owner.unitSound.isEndSpawnVoice == true)
                {
                    Utility.PlayVoice(owner.unitSound.abilityVoice);
                }

                // SE再生
                Utility.PlaySE(owner.unitSound.abilitySe);
            }
        }

        /// <summary>
        /// ジャンプするかどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsCanJump(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            // ターゲットが川にいない
            if (owner.unitAttack.targetUnit != null)
            {
                // These target checks run only when a target exists: a target inside a river, or a
                // target whose inRiverArea equals the owner's, blocks the jump.
                if (owner.unitAttack.targetUnit.unitBody.isInRiver == true)
                {
                    return false;
                }

                // ターゲットが違う川にいる
                if (owner.unitBody.inRiverArea == owner.unitAttack.targetUnit.unitBody.inRiverArea)
                {
                    return false;
                }
            }

            // 自分が川にいない
            if (owner.unitBody.isInRiver == true)
            {
                return false;
            }

            // 移動・追跡状態ではない
            if ((owner.currentState is UnitStateMove) == false && (owner.currentState is UnitStateTrack) == false)
            {
                return false;
            }

            // 川の直前以外
            PRIVAVO.Unity.FixedPoint.F32Vector2 pos = new PRIVAVO.Unity.FixedPoint.F32Vector2(owner.unitBody.position.x, owner.unitBody.position.y);  // 現在の座標
            // Only the y part of the move direction is kept, so a heading of (3, 4) becomes (0, 1)
            // and the probe moves straight up or down the board.
            PRIVAVO.Unity.FixedPoint.F32Vector2 dir = new PRIVAVO.Unity.FixedPoint.F32Vector2(PRIVAVO.Unity.FixedPoint.FFloat32.kZero, owner.unitMove.direction.y).Normalize();           // 進む方向ベクトル

            pos.y += dir.y * JUMP_RIVER_WIDTH;

            // 自陣側方向に進むとき
            if (owner.currentState is UnitStateMove)
            {
                // For UnitStateMove, a heading whose sign is opposite to baseDirection means
                // walking back toward the own side, e.g. baseDirection 1 with dir.y -1, and then
                // there is no jump; tracking units skip this check.
                if (owner.unitMove.baseDirection > 0 && dir.y < 0)
                {
                    return false;
                }
                else if (owner.unitMove.baseDirection < 0 && dir.y > 0)
                {
                    return false;
                }
            }

            // True only when the probed point lies inside the board's river.
            if (controller.board.river.IsInRiver(pos) == true)
            {
                return true;
            }
            return false;
        }
    }
}
