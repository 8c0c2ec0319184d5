using PRIVAVO;
using Scramble.Game.Master;
using Scramble.InGame.Controller;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 攻撃時のみの無敵アビリティ
	/// </summary>
	public class UnitAbilityInvincibleAttack : UnitAbilityBase
	{
        /// <summary>
        /// 無敵としての時間
        /// </summary>
		int m_activateTime;
		
		/// <summary>
		/// 無敵時間を消費し終わった
		/// </summary>
		bool m_isEnd;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityInvincibleAttack(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
			// アビリティ設定
			this.m_activateTime = abilityRecord.GetParameterFx(0).IntValue;
			m_isEnd = false;
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// すでに一回無敵時間を使い切っていたらスルー
			if (m_isEnd)
			{
				return;
			}
			
			// 攻撃中に時間が経過したらダメージカット率を0にする
			if (owner.currentState is UnitStateAttack)
			{
				// Time counts down only in frames spent in the attack state, at 60 per call.
				m_activateTime -= TimeManager.RESOLUTION_MSEC;
				if (m_activateTime <= 0)
				{
					// When the time runs out, the damage cut rate becomes 0 and the attack can no
					// longer be cancelled; this happens only once.
					owner.unitHelth.damageCutRate = (PRIVAVO.Unity.FixedPoint.FFloat64)PRIVAVO.Unity.FixedPoint.FFloat32.kZero;
					owner.unitAttack.isImpossibleAttackCancel = true;
					m_isEnd = true;
				}
			}
		}

	}
}
