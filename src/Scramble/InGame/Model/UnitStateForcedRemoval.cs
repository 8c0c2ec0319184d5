/*
 * Pushes a unit toward the forced-removal target stored in its buff, easing the motion out over
 * the buff's full duration. The constructor fixes the direction and total distance from the
 * position at entry. Each update evaluates EaseOutCubic at the elapsed time and the next time, and
 * moves the unit by the difference.
 */
namespace Scramble.InGame.Model
{
    using Controller;
    using Scramble.Stub.MasterDataModel;
    using System;
    using UnityEngine;
    using PRIVAVO.Unity.FixedPoint;
    using Unity.IL2CPP.CompilerServices;

    /// <summary>
    /// ユニットは勝手にEaseOutCubicを使ってKnockBackを行います。
    /// 期間はKnockBackとKnockBackRemovalの数値から自動で選出します。
    /// </summary>
    [Il2CppSetOption (Option.NullChecks, false)]
    public class UnitStateForcedRemoval : UnitStateBase
    {
        private F32Vector2 m_direction;
        private FFloat32   m_distance;
        
        private UnitBuff.Buff m_buff;

        private Func<FFloat32, FFloat32, FFloat32, FFloat32, FFloat32> m_removalFunc = EaseOutCubic;

        public UnitStateForcedRemoval( Unit owner, InGameController controller ) : base( owner, controller )
        {
            m_buff = owner.unitBuff.GetForcedRemovalBuff();
            
            F32Vector2 position = owner.unitBody.position;
            F32Vector2 target   = m_buff.m_buffData.forcedRemovalTarget;

            m_direction = (target - position).Normalize();
            m_distance = F32Vector2.Distance( target, position );
        }

        public override void ProcUnit( Unit owner, InGameController controller )
        {
            FFloat32 duration = new FFloat32(m_buff.buffData.originTime);
            // Elapsed time is originTime minus the buff's remainingTime, so progress follows
            // however remainingTime is lowered.
            FFloat32 currentTime = new FFloat32(m_buff.buffData.originTime - m_buff.remainingTime);
            FFloat32 timeStep = new FFloat32(TimeManager.RESOLUTION_MSEC);

            // Clamping to the duration keeps the final step from passing m_distance.
            FFloat32 nextTime = PRIVAVO.Unity.FixedPoint.Math.Min( currentTime + timeStep, duration );

            FFloat32 moveDistanceOld = m_removalFunc.Invoke( currentTime , FFloat32.kZero, m_distance, duration );
            FFloat32 moveDistanceNew = m_removalFunc.Invoke( nextTime    , FFloat32.kZero, m_distance, duration );
            FFloat32 nextStepMove = moveDistanceNew - moveDistanceOld;

            owner.unitMove.AddMoveVector( m_direction * nextStepMove );
        }

        public static FFloat32 EaseOutCubic( FFloat32 currentTime, FFloat32 startValue, FFloat32 cahgeInValue, FFloat32 duration ) {
            // Example: at half the duration with a distance of 10, t becomes -0.5, its cube
            // -0.125, and the result 10 × 0.875 = 8.75, so most of the distance is covered early.
            currentTime = currentTime / duration - new FFloat32(1.0f);
            return cahgeInValue * (currentTime * currentTime * currentTime + new FFloat32(1.0f)) + startValue;
        }

        public override bool IsChangeNext()
        {
            // Returns true in every case. NextState keeps returning this same instance while
            // HasForcedRemoval holds.
            return true;
        }
    }
}
