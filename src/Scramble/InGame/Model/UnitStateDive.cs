/*
 * Moves a unit along the board's y axis toward the river and lowers its drawn height as it gets
 * close. Each update adds a movement step and derives a 0 to 1 value from the distance to the
 * river edge. Reaching the river sets isDived and finishes the state.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using UnityEngine;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateDive : UnitStateBase
    {
        /// <summary>
        /// Width of the band outside the river over which the drawn height is blended.
        /// </summary>
        public static readonly FFloat32 DIVE_WIDTH = FFloat32.kHalf;
        private static FFloat32 m_diveSpeed = new FFloat32(2);
        private bool m_isFinish;
        private FFloat32 m_baseY;
        public UnitStateDive(Unit owner, InGameController controller)
            : base(owner, controller)
        {
            m_isFinish = false;

            m_baseY = owner.master.GetPrefabImageOffsetY();

            // Dropping the x component makes the dive go straight along y.
            F32Vector2 direction = new F32Vector2(FFloat32.kZero, owner.unitMove.direction.y).Normalize();
            owner.unitMove.direction = direction;
        }

        /// <summary>
        /// ユニットを更新
        /// </summary>
        /// <param name="owner">自分</param>
        /// <param name="controller">ゲーム処理</param>
        public override void ProcUnit(Unit owner, InGameController controller)
        {
            F32Vector2 direction = owner.unitMove.direction;
            FFloat32 movePower = owner.unitMove.GetMovePower(owner);
            // The step is the current move power doubled by m_diveSpeed.
            direction = direction * movePower * m_diveSpeed;
            owner.unitMove.AddMoveVector(direction);
            
            
            // 河との距離を取る。
            FFloat32 riverFabs = Math.Abs(owner.unitBody.position.y);
            // riverFabs is the distance beyond the river's edge; zero or less means the unit is
            // inside the river.
            riverFabs -= controller.board.river.halfWidth;
            
            FFloat32 value = new FFloat32();
            
            
            // ちょうど河に到着していたら
            if (riverFabs <= 0)
            {
                // 1
                value.IntValue = 1;
                owner.unitBody.isDived = true;
                m_isFinish = true;
            }
            else
            {
				// Example: 0.25 beyond the edge gives 1 - 0.25/0.5 = 0.5, so the drawn height is
				// half of m_baseY. Inside the river the value is 1 and the height is 0.
				value = 1 - (riverFabs / DIVE_WIDTH);
            }
            
            FFloat32 viewPositionY = m_baseY * (1-value);
            
            owner.unitBody.viewPositionY = viewPositionY;
            
        }
        /// <summary>
        /// 次の状態への移行を確認する。
        /// </summary>
        /// <returns></returns>
        public override bool IsChangeNext()
        {
            return m_isFinish;
        }
    }
}
