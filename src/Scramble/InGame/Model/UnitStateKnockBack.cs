/*
 * Applies a decaying push to a unit. Callers set moveVector and moveSpeed before the first tick.
 * Each tick queues direction times the current speed as movement, then multiplies the speed by the
 * brake factor. The state reports itself finished once the speed falls to the minimum.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Unity.IL2CPP;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitStateKnockBack : UnitStateBase
	{
		private F32Vector2 m_moveVector;
		private FFloat32 m_moveSpeed;
		private FFloat32 m_brake = new FFloat32(0.9f);//速度に掛けることで徐々に減速させる0.8だと早くて0.9の予定
		private FFloat32 m_minSpeed = new FFloat32(0.05f);//とある速度より減速するとノックバックしている状態を終了する

		private bool isEnd;

		public UnitStateKnockBack(Unit owner, InGameController controller) : base(owner, controller)
		{
			isEnd = false;
		}

		/// <summary>
		/// 移動方向
		/// </summary>
		public F32Vector2 moveVector
		{
			get { return m_moveVector; }
			set { m_moveVector = value;}
		}

		/// <summary>
		/// 初速
		/// </summary>
		public FFloat32 moveSpeed
		{
			get { return m_moveSpeed; }
			set { m_moveSpeed = value; }
		}

		public override void ProcUnit(Unit owner, InGameController controller)
		{
			F32Vector2 moveVec = m_moveVector * m_moveSpeed;

			owner.unitMove.AddMoveVector(moveVec);

			// Speed decays geometrically. Starting from 1.0 it goes 0.9, 0.81 and so on, reaching
			// 0.05 or less after roughly 29 ticks. A starting speed already at or below 0.05 ends
			// after a single tick.
			m_moveSpeed *= m_brake;//徐々に減速させていく

			if(m_moveSpeed <= m_minSpeed)//一定の速度を切らったら終了
			{
				isEnd = true;
			}
		}

		public override bool IsChangeNext()
		{
			return isEnd;
		}
	}
}
