/*
 * Moves a unit across the river along y while lifting its drawn height on a curve. Progress from 0
 * to 1 comes from its y position over a span of twice the river half-width plus JUMP_RIVER_WIDTH,
 * flipped for downward movement. The state finishes when progress reaches 1.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Scramble.InGame.Model.Ability;
using UnityEngine;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateJump : UnitStateBase
    {
		// 増減のベースになる高さ
        static private FFloat32 m_JumpY      = new FFloat32(3) / 2;
        /// <summary>
        /// Doubles the move power on each jump step.
        /// </summary>
        static private FFloat32 m_jumpSpeed = new FFloat32(2);
        private bool m_isFinish;
        private FFloat32 m_baseY;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">制御コントローラー</param>
        public UnitStateJump(Unit owner, InGameController controller )
            : base(owner, controller)
        {
            m_isFinish = false;
            // The base height is the drawn height at entry, clamped so that a negative value
            // starts from zero.
            m_baseY = owner.unitBody.viewPositionY;
            
            // 基準値がマイナスの場合は期待通り動かない為ゼロベースにする
            if (m_baseY < FFloat32.kZero) 
            {
                m_baseY = FFloat32.kZero;
            }
			

            // ジャンプ方向を取りたいので、向きを同じにする。
            F32Vector2 direction = new F32Vector2(FFloat32.kZero, owner.unitMove.direction.y).Normalize();
            owner.unitMove.direction = direction;
            
        }
        
        public override void ProcUnit(Unit owner, InGameController controller)
        {
            F32Vector2 direction = owner.unitMove.direction;
            FFloat32 movePower = owner.unitMove.GetMovePower(owner);
            direction = direction * movePower * m_jumpSpeed;
            owner.unitMove.AddMoveVector(direction);
            
            

            // 移動体が川の岸辺に近づけば値を 0から1 近づけば1から0 に演算していく。

            FFloat32 value = new FFloat32();
            
            FFloat32 riverWidth  = controller.board.river.halfWidth;
            FFloat32 originPos = owner.unitBody.position.y + riverWidth + UnitAbilityJumpRiver.JUMP_RIVER_WIDTH;

            // Progress is 0 at y = -(halfWidth + JUMP_RIVER_WIDTH) and 1 at y = halfWidth. For a
            // unit moving toward negative y, the flip makes it 0 at y = halfWidth and 1 at y =
            // -(halfWidth + JUMP_RIVER_WIDTH).
            value = originPos  / (riverWidth * 2 + UnitAbilityJumpRiver.JUMP_RIVER_WIDTH);


            // 返り値を -1, 1で取得 2で攻めてるか守ってるかなので値を判定する。
            if (direction.y < 0) {
                value = FFloat32.kOne - value;
            }
            
            // Progress at or above 1 is clamped to 1 and ends the state.
            if (value >= FFloat32.kOne) {
                value = FFloat32.kOne;
                m_isFinish = true;
            }

            
            
            // m_baseY is passed as both end points and m_baseY + 1.5 as the middle control point,
            // with progress as the curve parameter.
            owner.unitBody.viewPositionY = CalcCurve.GetBezierCurvePoint(m_baseY, m_baseY + m_JumpY, m_baseY, value);
            
        }

        /// <summary>
        /// 次の状態に移行出来るかを検証する。
        /// </summary>
        /// <returns></returns>
        public override bool IsChangeNext()
        {
            return m_isFinish;
        }
    }
}
