/*
 * Brings a dived unit back to the surface. The constructor keeps only the vertical part of its
 * facing. Each tick moves it at twice its move power and raises the view height as it passes the
 * river's half width. It finishes and clears isDived once it is DIVE_WIDTH beyond.
 */
using UnityEngine;
using PRIVAVO.Unity.FixedPoint;
using Scramble.InGame.Controller;
using Unity.IL2CPP;
using Unity.IL2CPP.CompilerServices;

namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitStateRise : UnitStateBase
	{
		private bool m_isFinish;
		private FFloat32 m_baseY;
		private static FFloat32 m_diveSpeed = new FFloat32(2);
		
		//? 潜る幅
		//? 実質的には泳ぐ幅となる
		private static readonly FFloat32 DIVE_WIDTH = FFloat32.kHalf;

		public UnitStateRise(Unit owner, InGameController controller) : base(owner, controller)
		{
			m_isFinish = false;
			m_baseY = owner.master.GetPrefabImageOffsetY();
			F32Vector2 vec = new F32Vector2(FFloat32.kZero, owner.unitMove.direction.y).Normalize();
			owner.unitMove.direction = vec;
		}

		public override void ProcUnit(Unit owner, InGameController controller)
		{	
			F32Vector2 moveVector = owner.unitMove.direction;

			FFloat32 moveDistance = owner.unitMove.GetMovePower(owner);

			moveVector = moveVector * moveDistance * m_diveSpeed;
			owner.unitMove.AddMoveVector(moveVector);

			FFloat32 difY = PRIVAVO.Unity.FixedPoint.Math.Abs(owner.unitBody.position.y);
			difY -= controller.board.river.halfWidth;

			FFloat32 rate = new FFloat32();

			// With halfWidth 1 and |y| 1.25, difY is 0.25 and rate is 0.5, so the view height is
			// half the prefab offset. At or inside the half width the height stays zero.
			if(difY <= 0) {
        rate.IntValue = 0;
			} else {
				rate = difY / DIVE_WIDTH;
				if(rate >= 1) {
					rate.IntValue = 1;
					owner.unitBody.isDived = false;
					m_isFinish = true;
				}
      }

			FFloat32 viewYNum = m_baseY * rate;
			owner.unitBody.viewPositionY = viewYNum;
		}

		public override bool IsChangeNext() 
		{
			return m_isFinish;
		}
	}
}
