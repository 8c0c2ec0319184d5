/*
 * Abstract attack base that adds an aerial target slot next to the inherited target. The
 * isUseAerial flag is fixed at construction and read through isUseAerialTarget, while the aerial
 * target can be set and read freely. Subclasses must supply Attack.
 */
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.Stub;
using Scramble.Stub.MasterAccessor;
using Unity.IL2CPP.CompilerServices;
using Norberex.BaseSystem.Sound;

namespace Scramble.InGame.Model
{
    /// <summary>
    /// 空中の攻撃対象を持つ攻撃
    /// </summary>
    public abstract class AerialTargetUnit : UnitAttackBase
    {
		private Unit m_aerialTargetUnit;


		private bool m_isUseAerialTarget;

		/// <summary>
		/// 攻撃
		/// </summary>
		/// <param name="owner">自分</param>
		public abstract override void Attack( Unit owner, InGameController controller );

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AerialTargetUnit( UnitRecord unitRecord, UnitArgBase unitArg, Unit owner, bool isUseAerial ) : base( unitRecord, unitArg, owner )
		{
			// This is the only place the flag is written, so it cannot change after construction.
			m_isUseAerialTarget = isUseAerial;
		}

		/// <summary>
		/// ターゲットユニット
		/// </summary>
		public Unit aerialTargetUnit
		{
			get
			{
				return m_aerialTargetUnit;
			}

			set
			{
				m_aerialTargetUnit = value;
			}
		}

		public bool isUseAerialTarget
		{
			get
			{
				return m_isUseAerialTarget;
			}
		}
    }
}
