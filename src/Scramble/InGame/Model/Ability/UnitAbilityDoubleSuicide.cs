/*
 * Kills the owner's murderSuspect when it is a different, living servant. It does this by applying
 * a DamageData flagged forcedDead, with the owner as the source, to that unit's health. It then
 * plays the owner's ability voice and sound effect when they are set.
 */
using PRIVAVO;
using Norberex.BaseSystem.Sound;
using Scramble.Game.Master;
using Scramble.InGame.Collision;
using Scramble.InGame.Controller;
using Scramble.Stub.MasterDataModel;

using F32 = PRIVAVO.Unity.FixedPoint.FFloat32;
using F64 = PRIVAVO.Unity.FixedPoint.FFloat64;
using F32V2 = PRIVAVO.Unity.FixedPoint.F32Vector2;
using F64V2 = PRIVAVO.Unity.FixedPoint.F64Vector2;

namespace Scramble.InGame.Model.Ability
{
	/// <summary>
	/// 相打ち　効果アビリティ
	/// </summary>
	public class UnitAbilityDoubleSuicide : UnitAbilityBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="abilityRecord">アビリティデータ</param>
		/// <param name="owner">所有者</param>
		public UnitAbilityDoubleSuicide(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
		{
		}

		/// <summary>
		/// アビリティの効果処理
		/// </summary>
		/// <param name="owner">所有者</param>
		/// <param name="controller">コントローラー</param>
		public override void SolveAbility(Unit owner, InGameController controller)
		{
			// The owner itself, a suspect that is already dead, and any non-servant unit such as a
			// tower are all left untouched.
			if (owner.murderSuspect != null
				&& owner != owner.murderSuspect
				&& !owner.murderSuspect.unitHelth.isDead
				&& owner.murderSuspect.unitCreateInfo.unitType == UnitMasterData.UnitType.SERVANT)
			{
				// 倒した相手の召喚ユニットを強制的に倒す
				DamageData paramater = new DamageData(
						99999, // 攻撃しないので、攻撃力はダミー
						0,
						null, // 攻撃しないので、ヒットはnull
						0,
						owner);
				paramater.forcedDead = true;
				// The suspect is passed as both the health owner and the damage target. The owner
				// is the source recorded in the DamageData.
				owner.murderSuspect.unitHelth.AddDamage(owner.murderSuspect, controller, paramater);

				// The voice plays only when its name is non-empty and the owner's spawn voice has
				// finished. The sound effect needs only a non-empty name.
				if (!string.IsNullOrEmpty(owner.unitSound.abilityVoice) && owner.unitSound.isEndSpawnVoice) {
					Utility.PlayVoice(owner.unitSound.abilityVoice);
				}
				if (!string.IsNullOrEmpty(owner.unitSound.abilitySe)) {
					Utility.PlaySE(owner.unitSound.abilitySe, 0.0f);
				}
			}
		}

	}
}
