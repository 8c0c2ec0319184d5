/*
 * Tracks one unit's HP and barrier HP and turns queued damage and heals into those values. Hits
 * and heals go through AddDamage into a DamagePool, scaled by the damage-cut rate. Damage then
 * drains the entries that are due at the current board time. Barrier HP absorbs an entry while it
 * is intact, otherwise HP takes it. A boss linked to its side's camp reads and writes the camp's
 * health instead of its own, and the two die together. IsDieSoon runs the same arithmetic on
 * copies to predict death. The Direct methods change values at once and skip the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Scramble.InGame.Controller;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.Stub.MasterDataModel;

namespace Scramble.InGame.Model
{
	[Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
	public class UnitHelth
	{
		/// <summary>
		/// Current HP. The unlinked path in Damage can drive it below zero, and it is set back to 0
		/// when the unit dies.
		/// </summary>
		int m_hp;
		/// <summary>
		/// Current barrier HP. On the unlinked path it can go negative until Damage zeroes it once
		/// the barrier breaks.
		/// </summary>
		int m_barrierHp;
		/// <summary>
		/// Unbuffed max HP; GetMaxHpWithBuff applies HP buffs on top of it.
		/// </summary>
		int m_maxHp;
		/// <summary>
		/// Max barrier HP. Damage raises it whenever a barrier heal pushes barrier HP above it, so
		/// overhealing also lifts the cap.
		/// </summary>
		int m_maxBarrierHp;
		bool m_isLink;
		/// <summary>
		/// Set only when a boss constructor finds its side's first non-dummy camp unit. Damage,
		/// IsDieSoon and death all go through it.
		/// </summary>
		Unit m_linkUnit;
		bool m_deadByLinkUnit;
		bool m_isDead;
		bool m_isForcedDead;
		bool m_brokeBarrier;
		/// <summary>
		/// The entry currently passing through AddDamage. It is set before the ADD_DAMAGED
		/// abilities are solved and is then scaled and pooled.
		/// </summary>
		DamageData m_reserveDamage;
		DamagePool m_damagePool;
		/// <summary>
		/// Countdown for the debug auto-repair. -1 means idle, and Damage starts it at 500 whenever
		/// HP damage lands.
		/// </summary>
		int m_debugHealCount;
		//受けるダメージ倍率
		PRIVAVO.Unity.FixedPoint.FFloat64 m_damageCutRate;

		//復活能力に関連する情報
		bool m_isResurrect;
		/// <summary>
		/// Fraction of the base max HP kept on resurrection; it is applied once in the constructor.
		/// </summary>
		PRIVAVO.Unity.FixedPoint.FFloat32 m_resurrectHpRate;

		//デスが終わったかどうか
		bool m_isEndDeadAnimation;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="unitRecord">UnitRecord.</param>
		public UnitHelth(Scramble.Stub.MasterAccessor.UnitRecord unitRecord, UnitArgBase unitArg, InGameController controller, Player.ConnectionType ownerType)
		{
			// The order of the steps matters. Overrides from unitArg replace the record values
			// first, then resurrection scales the max, and last the boss link overwrites both HP
			// values with the camp's.
			m_damagePool = new DamagePool();

			//MaxHP
			if (unitArg.isUseMaxHp)
			{
				m_maxHp = unitArg.maxHp;
			}
			else
			{
				m_maxHp = unitRecord.GetHp();
			}

			//HP
			if (unitArg.isUseHp)
			{
				m_hp = unitArg.hp;
			}
			else
			{
				m_hp = m_maxHp;
			}

			//Max BarrierHP
			if (unitArg.isUseMaxBarrierHp)
			{
				m_maxBarrierHp = unitArg.maxBarrierHp;
			}
			else
			{
				m_maxBarrierHp = unitRecord.GetBarrierHp();
			}

			//BarrierHP
			if (unitArg.isUseBarrierHp)
			{
				m_barrierHp = unitArg.barrierHp;
			}
			else
			{
				m_barrierHp = m_maxBarrierHp;
			}

			if(unitArg.isSetResurrectHpRate)
			{
				m_isResurrect = true;

				m_resurrectHpRate = unitArg.resurrectHpRate;

				// Worked example: a max of 1000 at a rate of 0.3 gives 300. With a max of 1000 and
				// a rate of 0.0001, the product rounds to 0, and the floor below lifts it to 1 so
				// the unit cannot come back dead.
				m_maxHp = (m_maxHp * m_resurrectHpRate).Round();
				if(m_maxHp <= 0)
				{
					m_maxHp = 1;
				}

				m_hp = m_maxHp;
			}

			//バリア破壊済みかどうか
			m_brokeBarrier = (m_barrierHp <= 0);

			//リンク情報
			if (unitArg.isBoss)
			{
				// The boss links to the first camp in this owner's unit list that is not a dummy.
				// That camp's unitHelth must already exist, because its buffed max HP and current
				// HP are copied here.
				List<Unit> unitList = controller.board.GetUnits(ownerType);
				foreach (var unit in unitList)
				{
					if(unit is CampUnit)
					{
						CampUnit campUnit = unit as CampUnit;
						if (!campUnit.isDummyCamp)
						{
							m_linkUnit = campUnit;
							m_isLink = true;

							m_maxHp = campUnit.unitHelth.GetMaxHpWithBuff(campUnit);
							m_hp = campUnit.unitHelth.hp;

							break;
						}
					}
				}
			}

			m_isEndDeadAnimation = false;

			m_debugHealCount = -1;
			// Starts at one, meaning no damage reduction; AddDamage multiplies by this rate unless
			// the DAMAGE_CUT buff allows less.
			m_damageCutRate = PRIVAVO.Unity.FixedPoint.FFloat64.kOne;
		}

		public int hp { get { return m_hp; } }
		public int barrierHp { get { return m_barrierHp; } }
		public int totalHp { get { return hp + barrierHp; } }


		/// <summary>
		/// Applies damage at once and skips the pool, abilities and death handling. Example with
		/// the barrier included: HP 100, barrier 30, damage 50. The barrier drops to -20, so 20
		/// carries over and the result is barrier 0 and HP 80. Any damage that reaches the combined
		/// total empties both values instead.
		/// </summary>
		public void DamageDirect(int damage, bool isEffectBarrierHp)
		{
			int totalHp = m_hp + (isEffectBarrierHp ? m_barrierHp : 0);
			if (damage >= totalHp)
			{
				EmptyHpDirect(isEffectBarrierHp);
			}
			else
			{
				if (isEffectBarrierHp)
				{
					m_barrierHp -= damage;
					if (m_barrierHp < 0)
					{
						damage = Math.Abs(m_barrierHp);
						m_barrierHp = 0;
					}
					else
					{
						damage = 0;
					}
				}
				m_hp -= damage;
			}
		}

		/// <summary>
		/// Zeroes HP, and barrier HP unless told not to. It does not mark the unit dead; Damage
		/// does that on its next call when it sees HP at or below zero.
		/// </summary>
		public void EmptyHpDirect(bool isEffectBarrierHp = true)
		{
			if (isEffectBarrierHp)
			{
				m_barrierHp = 0;
			}
			m_hp = 0;	
		}

		public void FullHpDirect(Unit owner)
		{
			m_hp = GetMaxHpWithBuff(owner);
		}


		/// <summary>
		/// Missing HP, measured against the buffed max. Example: a buffed max of 1200 and HP 900
		/// give 300.
		/// </summary>
		public int GetMyDamage(Unit owner)
		{
			return GetMaxHpWithBuff(owner) - m_hp;
		}

		public int GetBaseMaxHp()
		{
			return m_maxHp;
		}
		/// <summary>
		/// Adds the HP ADDITION buff to the base max, multiplies by the HP INTEGRATION buff, and
		/// takes IntValue of the result. Example: base 1000, +200 and ×1.5 give 1800. A unit
		/// without a buff component gets the plain base.
		/// </summary>
		public int GetMaxHpWithBuff(Unit owner)
		{
			if(owner.unitBuff == null) { return m_maxHp; }

			PRIVAVO.Unity.FixedPoint.FFloat64 baseBuff = owner.unitBuff.GetBuffQuantity(BuffTargetStatus.HP, BuffCalcOperator.ADDITION);
			PRIVAVO.Unity.FixedPoint.FFloat64 magniBuff = owner.unitBuff.GetBuffQuantity(BuffTargetStatus.HP, BuffCalcOperator.INTEGRATION);
			return ((m_maxHp + baseBuff) * magniBuff).IntValue;
		}
		public int GetBaseMaxBarrierHp()
		{
			return m_maxBarrierHp;
		}
		/// <summary>
		/// Returns the base value unchanged; the owner parameter is not used.
		/// </summary>
		public int GetMaxBarrierHpWithBuff(Unit owner)
		{
			// 追加するバフ要因がなくなったため、強制的に引数と同じ返却に
			return m_maxBarrierHp;
		}

		public int GetTotalMaxHpWithBuff(Unit owner)
		{
			return GetMaxHpWithBuff(owner) + GetMaxBarrierHpWithBuff(owner);
		}

		public bool isLink
		{
			get { return m_isLink; }
		}
		public Unit linkUnit
		{
			get { return m_linkUnit; }
		}

		public bool deadByLinkUnit
		{
			get { return m_deadByLinkUnit; }
			set { m_deadByLinkUnit = value; }
		}

		public bool isDead
		{
			get { return m_isDead; }
			set { m_isDead = value; }
		}
		public bool isForcedDead
		{
			get { return m_isForcedDead; }
		}

		public bool brokeBarrier
		{
			get { return m_brokeBarrier; }
		}

		public DamageData reserveDamage
		{
			get { return m_reserveDamage; }
			set { m_reserveDamage = value; }
		}

		public DamagePool damagePool { get { return m_damagePool; } }

		//受けるダメージ倍率
		public PRIVAVO.Unity.FixedPoint.FFloat64 damageCutRate
		{
			get { return m_damageCutRate; }
			set { m_damageCutRate = value; }
		}

		public bool isResurrect { get { return m_isResurrect; } }
		public PRIVAVO.Unity.FixedPoint.FFloat32 resurrectHpRate { get { return m_resurrectHpRate; } }

		/// <summary>
		/// ダメージを加算
		/// </summary>
		/// <param name="owner">Owner.</param>
		/// <param name="damage">Damage.</param>
		public void AddDamage(Unit owner, InGameController controller, DamageData damage)
		{
			// The entry is stored before the abilities run, so abilities triggered at ADD_DAMAGED
			// can reach it through reserveDamage before it is scaled and pooled.
			m_reserveDamage = damage;
			owner.abilityManager.SolveMatchAbility(UnitAbilityMasterData.AbilityTimming.ADD_DAMAGED, owner, controller);

			PRIVAVO.Unity.FixedPoint.FFloat64 buffCutRate = m_damageCutRate;
			PRIVAVO.Unity.FixedPoint.FFloat64 maxCutRate = PRIVAVO.Unity.FixedPoint.FFloat64.kOne - owner.unitBuff.GetBuffQuantity(BuffTargetStatus.DAMAGE_CUT, BuffCalcOperator.INTEGRATION);
			if(buffCutRate > maxCutRate) { buffCutRate = maxCutRate; }
			m_reserveDamage.damage = (m_reserveDamage.damage * buffCutRate).IntValue;

			m_damagePool.AddDamage(m_reserveDamage);
			if (InGameDebug.Instance.enableDamageLog)
			{
				controller.viewManager.PopupDamage(damage.damage, owner.GetUIPosition());
			}
		}

		public void AddHeal(Unit owner, InGameController controller, int healPoint)
		{
			DamageData healData = new DamageData(-healPoint, 0, null, 0, null);
			AddDamage(owner, controller, healData);
		}

		public void AddHealBarrierHp(Unit owner, InGameController controller, int healPoint)
		{
			// The flag makes Damage route this heal to barrier HP even when the barrier is broken,
			// and IsDieSoon does the same.
			DamageData healData = new DamageData(-healPoint, 0, null, 0, null) { enableHealBarrierHp = true };
			AddDamage(owner, controller, healData);
		}

		/// <summary>
		/// Drops every pending entry, including heals. The owner parameter is not used.
		/// </summary>
		public void DamageClear(Unit owner)
		{
			m_damagePool.Clear();
		}

		public bool isEndDeadAnimation
		{
			get { return m_isEndDeadAnimation; }
			set { m_isEndDeadAnimation = value; }
		}

		/// <summary>
		/// ユニットにダメージ処理を適用させる
		/// </summary>
		/// <param name="controller">Controller.</param>
		/// <param name="owner">Owner.</param>
		public void Damage(InGameController controller, Unit owner)
		{
			if (isDead) { return; }

			UnitMasterData.UnitType unitType = owner.unitCreateInfo.unitType;
			bool emitDamage = false;
			bool isForcedDead = false;
			bool isGuard = false;
			bool isBarrier = m_brokeBarrier;
			Unit killUnit = null;
			if(isLink)
			{
				// If the linked camp is already at zero, the boss dies without credit to any
				// killer, and its own barrier is shut off.
				if(m_linkUnit.unitHelth.m_hp <= 0)
				{
					// m_linkUnitが死んでいる
					m_deadByLinkUnit = true;
					owner.Die(controller, killUnit);
					m_isDead = true;
					m_hp = 0;

					if(!m_brokeBarrier)
					{
						m_barrierHp = 0;
						m_brokeBarrier = true;
						owner.unitViewInfo.view.RequestBarrierDisable();
					}

					return;
				}

			}

			// Each call to GetApplyDamage takes the next entry due by this board time and returns
			// null when none is left.
			for (DamageData damage = damagePool.GetApplyDamage(controller.time.boardTime.milliSec); damage != null; damage = damagePool.GetApplyDamage(controller.time.boardTime.milliSec))
			{
				if (damage.isCancel) { continue; }

				//攻撃者がいる場合、ユニット起動
				if (damage.owner != null)
				{
					// Any hit or heal from a unit of another owner wakes this unit up.
					if(damage.owner.unitCreateInfo.ownerType != owner.unitCreateInfo.ownerType)
					{
						owner.isWakeUp = true;
					}
				}


				bool effectBarrier = false;
				// The barrier takes the entry if it is intact and the entry is non-negative
				// damage, or if the entry is a barrier heal. A normal heal always goes to HP.
				if(!isBarrier && damage.damage >= 0 || damage.enableHealBarrierHp){
					effectBarrier = true;
				}

				if (isLink)
				{
					if(damage.forcedDead)
					{
						// A forced kill is turned into damage equal to the current HP (the camp's
						// HP when linked), and any barrier that would have absorbed it is zeroed
						// so the damage lands on HP.
						damage.damage = m_linkUnit.unitHelth.m_hp;
						isForcedDead = true;
						if(effectBarrier)
						{
							m_linkUnit.unitHelth.m_barrierHp = 0;
							m_barrierHp = 0;
							effectBarrier = false;
						}
					}

					if (effectBarrier)
					{
						bool wasBarrierEmpty = (m_linkUnit.unitHelth.m_barrierHp <= 0);
						m_linkUnit.unitHelth.m_barrierHp -= damage.damage;
						// A barrier heal on an empty camp barrier makes the healed amount the new
						// max. Example: a barrier at 0 with max 500 healed by 80 becomes 80 of 80.
						if(wasBarrierEmpty && m_linkUnit.unitHelth.m_barrierHp > 0){
							m_linkUnit.unitHelth.m_maxBarrierHp = m_linkUnit.unitHelth.m_barrierHp;
						}
						if (m_linkUnit.unitHelth.m_barrierHp > m_linkUnit.unitHelth.m_maxBarrierHp)
						{
							m_linkUnit.unitHelth.m_maxBarrierHp = m_linkUnit.unitHelth.m_barrierHp;
						}
						if(m_linkUnit.unitHelth.m_barrierHp < 0) { m_linkUnit.unitHelth.m_barrierHp = 0; }
						m_barrierHp = m_linkUnit.unitHelth.m_barrierHp;
					}
					else
					{
						m_linkUnit.unitHelth.m_hp -= damage.damage;
						// Heals cap at the camp's buffed max, and HP floors at 0; the boss then
						// mirrors the camp's value.
						if(m_linkUnit.unitHelth.m_hp > m_linkUnit.unitHelth.GetMaxHpWithBuff(m_linkUnit))
						{
							m_linkUnit.unitHelth.m_hp = m_linkUnit.unitHelth.GetMaxHpWithBuff(m_linkUnit);
						}
						if(m_linkUnit.unitHelth.m_hp < 0) { m_linkUnit.unitHelth.m_hp = 0; }
						m_hp = m_linkUnit.unitHelth.m_hp;
					}
				}
				else
				{
					if(damage.forcedDead)
					{
						damage.damage = m_hp;
						isForcedDead = true;
						if(effectBarrier)
						{
							m_barrierHp = 0;
							effectBarrier = false;
						}
					}

					if (effectBarrier)
					{
						// Unlike the linked branch, there is no clamp at zero here. The overflow
						// is lost rather than carried to HP, and the negative value is zeroed
						// after the loop when the barrier breaks.
						m_barrierHp -= damage.damage;
						if (m_barrierHp > m_maxBarrierHp)
						{
							m_maxBarrierHp = m_barrierHp;
						}
					}
					else
					{
						m_hp -= damage.damage;
						if (m_hp > GetMaxHpWithBuff(owner))
						{
							m_hp = GetMaxHpWithBuff(owner);
						}
					}
				}

				//自身はダメージを受けて、攻撃側はダメージを与えたタイミング
				//そのタイミングにトリガーする能力
				if (damage.owner != null)
				{
					// The attacker's DAMAGE abilities run once per entry, heals included, and can
					// read the target through damageTargetUnit.
					damage.owner.unitAttack.damageTargetUnit = owner;
					damage.owner.abilityManager.SolveMatchAbility(UnitAbilityMasterData.AbilityTimming.DAMAGE, damage.owner, controller);
				}

				// Only positive entries count: on the barrier they trigger the guard effect, and
				// on HP they trigger the damaged flags and camp-attack permission.
				if (effectBarrier)
				{
					if (damage.damage > 0)
					{
						isGuard = true;
					}
				}
				else
				{
					if (damage.damage > 0)
					{
						emitDamage = true;
						//ダメージを受けたウンitがプレイヤーのなら
						if (unitType == UnitMasterData.UnitType.CAMP || isLink)
						{
							Player player = controller.board.GetPlayer(owner.unitCreateInfo.ownerType);
							player.SetOnCanCampAttack();
						}
					}

				}

				if(damage.buffData != null)
				{
					//ダメージによるバフの付与(主に状態異常)
					//ダメージ倍額などは、クリティカルか否かなどの判定が出来ない為、攻撃力に直接バフは設定しない
					owner.unitBuff.SetBuff(damage.buffData);

					// A stun also removes assault buffs and unlocks the attack.
					if(damage.buffData.isStan)
					{
						owner.unitBuff.DeleteAssaultBuff(owner, controller);
						owner.unitAttack.UnLock();
					}
				}

				isBarrier = m_barrierHp <= 0;
				// The first entry that brings HP to zero or below ends the loop, so later entries
				// are not applied in this call. Its owner becomes the killer, and it gets its KILL
				// abilities only if it is still alive.
				if(m_hp <= 0)
				{
					//トドメのダメージを登録した相手をKillUnitとして登録
					if(damage.owner != null)
					{
						if(!damage.owner.unitHelth.isDead)
						{
							damage.owner.abilityManager.SolveMatchAbility(UnitAbilityMasterData.AbilityTimming.KILL, damage.owner, controller);
						}
					}

					killUnit = damage.owner;
					break;
				}
			}

			if (emitDamage)
			{
				// Starts the debug repair countdown that DebugHPRepair runs down.
				m_debugHealCount = 500;
				if (owner.unitViewInfo.uiView != null)
				{
					owner.unitViewInfo.uiView.isDamaged = true;
				}
				if (owner.unitViewInfo.view != null)
				{
					owner.unitViewInfo.view.isDamaged = true;
				}

				if(isLink)
				{
					m_linkUnit.unitViewInfo.uiView.isDamaged = true;
					m_linkUnit.unitViewInfo.view.isDamaged = true;
				}

				// In tag match mode, damage to a camp also flags this owner's dummy camps as
				// damaged.
				if (Utility.IsTagMatchMode())
				{
					if( owner.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP ||
						(isLink && m_linkUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP)
					)
					{
						foreach(Unit unit in controller.board.GetUnits(owner.unitCreateInfo.ownerType))
						{
							if(unit is CampUnit && (unit as CampUnit).isDummyCamp)
							{
								unit.unitViewInfo.view.isDamaged = true;
							}
						}
					}
				}
			}

			// Applies the barrier's break or restore, found from its final value in this call, and
			// plays the matching view effect. A break also zeroes any negative remainder.
			if (!m_brokeBarrier && isBarrier)
			{
				m_barrierHp = 0;
				m_brokeBarrier = true;
				owner.unitViewInfo.view.RequestBarrierDisable();
			}
			if (m_brokeBarrier && !isBarrier)
			{
				m_brokeBarrier = false;
				owner.unitViewInfo.view.RequestBarrierEnable();
			}

			if (isGuard)
			{
				owner.unitViewInfo.view.RequestBarrierGuard();
			}

            // Debug switches keep forts, camps or servants at 1 HP so they cannot die.
            if (m_hp <= 0)
            {
                if (unitType == UnitMasterData.UnitType.FORT && InGameDebug.Instance.healFort)
                {
                    m_hp = 1;
                }

                if (unitType == UnitMasterData.UnitType.CAMP || unitType == UnitMasterData.UnitType.CAMP_WALL)
                {
                    if (InGameDebug.Instance.healCamp)
                    {
                        m_hp = 1;
                    }
                }

                if (unitType == UnitMasterData.UnitType.SERVANT)
                {
                    if (InGameDebug.Instance.healServant)
                    {
                        m_hp = 1;
                    }
                }
            }

			//ユニットが死んだ
			if (m_hp <= 0)
			{
				// The killer is null for deaths with no attacker. The linked camp is marked dead
				// by its link and dies with the same killer.
				owner.Die(controller, killUnit);
				m_isDead = true;
				m_isForcedDead = isForcedDead;
				m_hp = 0;


				//強制的に死ぬ時にトグった時のエフェクトは消さないとなんかすごいキモイことになる
				owner.unitViewInfo.DemarkCardEffect();
				owner.unitViewInfo.DemarkCardTargeting();
				owner.unitViewInfo.DemarkTeamColor();

				if (owner.unitViewInfo.uiView != null)
				{
					owner.unitViewInfo.uiView.HideCaution();
				}

				if(isLink)
				{
					m_linkUnit.unitHelth.isDead = true;
					m_linkUnit.unitHelth.deadByLinkUnit = true;
					m_linkUnit.Die(controller, killUnit);
				}

				// Kill statistics depend on the victim's team and type. A servant or tower counts
				// only when the killer is on the opposite team, with an extra count for MAGIC and
				// MAGIC_SHOT killers. A fort or camp counts for any killer. Its per-unit kill log
				// is added only for an opposite-team killer, and for a camp the victim id passed
				// is a fixed value. Fort and camp deaths in online battles also play a sound.
				if(owner.unitCreateInfo.IsRivalTeam())
				{
					if(unitType == UnitMasterData.UnitType.SERVANT || unitType == UnitMasterData.UnitType.TOWER)
					{
						if(killUnit != null && killUnit.unitCreateInfo.IsPlayerTeam())
						{
							if(killUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.MAGIC || killUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.MAGIC_SHOT)
							{
								controller.AddUnitKillCountByMagic(killUnit.unitCreateInfo.ownerType);
							}

							controller.AddUnitKillCount
							(
								killUnit.unitCreateInfo.ownerType,
								killUnit.unitCreateInfo.unitMasterId, owner.unitCreateInfo.unitMasterId
							);
						}
					}
					else if(unitType == UnitMasterData.UnitType.FORT)
					{
						if(killUnit != null)
						{
							//キルカウント増加 <= fortの
							controller.AddFortKillCount(killUnit.unitCreateInfo.ownerType);

							if(killUnit.unitCreateInfo.IsPlayerTeam())
							{
								//攻撃に関わったユニットのunit_kill_logを増やす
								controller.AddUnitKillCount
								(
									killUnit.unitCreateInfo.ownerType,
									killUnit.unitCreateInfo.unitMasterId, owner.unitCreateInfo.unitMasterId
								);
							}
						}

						if(controller.scene.IsBattleModeOnline())
						{
							Utility.PlaySE(SoundNameList.SE.POINT_UP, 0f);
						}
					}
					else if(unitType == UnitMasterData.UnitType.CAMP || unitType == UnitMasterData.UnitType.CAMP_WALL)
					{
						if(killUnit != null)
						{
							//キルカウント増加 <= campの
							controller.AddCampKillCount(killUnit.unitCreateInfo.ownerType);

							if(killUnit.unitCreateInfo.IsPlayerTeam())
							{
								//攻撃に関わったユニットのunit_kill_logを増やす
								controller.AddUnitKillCount
								(
									killUnit.unitCreateInfo.ownerType,
									killUnit.unitCreateInfo.unitMasterId, 910001
								);
							}
						}
						if(controller.scene.IsBattleModeOnline())
						{
							Utility.PlaySE(SoundNameList.SE.POINT_UP, 0f);
						}
					}
				}
				else
				{
					if(unitType == UnitMasterData.UnitType.SERVANT || unitType == UnitMasterData.UnitType.TOWER)
					{
						if(killUnit != null && killUnit.unitCreateInfo.IsRivalTeam())
						{
							if(killUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.MAGIC || killUnit.unitCreateInfo.unitType == UnitMasterData.UnitType.MAGIC_SHOT)
							{
								controller.AddUnitKillCountByMagic(killUnit.unitCreateInfo.ownerType);
							}

							controller.AddUnitKillCount
							(
								killUnit.unitCreateInfo.ownerType,
								killUnit.unitCreateInfo.unitMasterId, owner.unitCreateInfo.unitMasterId
							);
						}
					}
					else if(unitType == UnitMasterData.UnitType.FORT)
					{
						if(killUnit != null)
						{
							//キルカウント増加 <= fortの
							controller.AddFortKillCount(killUnit.unitCreateInfo.ownerType);

							if(killUnit.unitCreateInfo.IsRivalTeam())
							{
								//攻撃に関わったユニットのunit_kill_logを増やす
								controller.AddUnitKillCount
								(
									killUnit.unitCreateInfo.ownerType,
									killUnit.unitCreateInfo.unitMasterId, owner.unitCreateInfo.unitMasterId
								);
							}
						}

						if(controller.scene.IsBattleModeOnline())
						{
							Utility.PlaySE(SoundNameList.SE.POINT_UP, 0f);
						}
					}
					else if(unitType == UnitMasterData.UnitType.CAMP || unitType == UnitMasterData.UnitType.CAMP_WALL)
					{
						if(killUnit != null)
						{
							//キルカウント増加 <= campの
							controller.AddCampKillCount(killUnit.unitCreateInfo.ownerType);

							if(killUnit.unitCreateInfo.IsRivalTeam())
							{
								//攻撃に関わったユニットのunit_kill_logを増やす
								controller.AddUnitKillCount
								(
									killUnit.unitCreateInfo.ownerType,
									killUnit.unitCreateInfo.unitMasterId, 910001
								);
							}
						}
						if(controller.scene.IsBattleModeOnline())
						{
							Utility.PlaySE(SoundNameList.SE.POINT_UP, 0f);
						}
					}
				}
			}

			// When a killing blow dealt HP damage, the killer's hit effect prefab is shown on the
			// victim once.
			if(emitDamage && killUnit != null)
			{
				GameObject hitEffectPrefab = killUnit.unitViewInfo.view.hitEffectPrefab;
				if(hitEffectPrefab != null)
				{
					owner.unitViewInfo.view.AttachOnceEffectPrefab(hitEffectPrefab, controller.viewManager);
				}
			}

			DebugHPRepair(owner);
		}

		private void DebugHPRepair(Unit owner)
		{
			UnitMasterData.UnitType unitType = owner.unitCreateInfo.unitType;
			if (
				((unitType == UnitMasterData.UnitType.CAMP || unitType == UnitMasterData.UnitType.CAMP_WALL) && InGameDebug.Instance.healCamp) ||
				(unitType == UnitMasterData.UnitType.FORT && InGameDebug.Instance.healFort) ||
				(unitType == UnitMasterData.UnitType.SERVANT && InGameDebug.Instance.healServant)
			)
			{
				// Lowers the counter by TimeManager.RESOLUTION_MSEC on each call. Once the 500 set
				// by Damage is used up, HP is restored to the unbuffed max and the counter goes
				// back to idle.
				if (m_debugHealCount > 0)
				{
					m_debugHealCount -= TimeManager.RESOLUTION_MSEC;
					if (m_debugHealCount <= 0)
					{
						m_hp = GetBaseMaxHp();
						m_debugHealCount = -1;
					}
				}
			}
		}
			
		/// <summary>
		/// ダメージ量を考慮して、次のタイミングで対象が死ぬ列ならTrueを返す
		/// </summary>
		/// <param name="owner">Owner.</param>
		public bool IsDieSoon(Unit owner)
		{
			if (m_hp <= 0) { return true; }
			if (isLink) { if (m_linkUnit.unitHelth.m_hp <= 0) { return true; } }

			bool brokeBarrier = m_brokeBarrier;
			int hp = m_hp;
			int maxHpWithBuff = GetMaxHpWithBuff(owner);
			int barrierHp = m_barrierHp;
			int maxBarrierHpWithBuff = GetMaxBarrierHpWithBuff( owner );

			int linkHp = 0;
			int linkMaxHpWithBuff = 0;
			int linkBarrierHp = 0;
			int linkMaxBarrierHpWithBuff = 0;
			if(isLink) {
				linkHp = m_linkUnit.unitHelth.m_hp;
				linkMaxHpWithBuff = m_linkUnit.unitHelth.GetMaxHpWithBuff(m_linkUnit);
				linkBarrierHp = m_linkUnit.unitHelth.m_barrierHp;
				linkMaxBarrierHpWithBuff = m_linkUnit.unitHelth.m_maxBarrierHp;
			}

			foreach (DamageData damage in damagePool.damageSortedList)
			{
				if (damage.isCancel) { continue; }

				if (damage.forcedDead) { return true; }

				bool effectBarrier = false;

				if(!brokeBarrier || damage.enableHealBarrierHp){
					effectBarrier = true;
				}

				if (isLink)
				{
					if(effectBarrier)
					{
						bool wasBarrierEmpty = (linkBarrierHp <= 0);
						linkBarrierHp -= damage.damage;
						if(wasBarrierEmpty && linkBarrierHp > 0){
							linkMaxBarrierHpWithBuff = linkBarrierHp;
						}

						if (linkBarrierHp > linkMaxBarrierHpWithBuff)
						{
							linkMaxBarrierHpWithBuff = linkBarrierHp;
						}
						if(linkBarrierHp < 0) { linkBarrierHp = 0; }
						barrierHp = linkBarrierHp;
					}
					else
					{
						linkHp -= damage.damage;
						if(linkHp > linkMaxHpWithBuff) { linkHp = linkMaxHpWithBuff; }
						if(linkHp < 0) { linkHp = 0; }
						hp = linkHp;
					}
				}
				else
				{
					if(effectBarrier)
					{
						barrierHp -= damage.damage;
						if (barrierHp > maxBarrierHpWithBuff)
						{
							maxBarrierHpWithBuff = barrierHp;
						}
					}
					else
					{
						hp -= damage.damage;
						if (hp > maxHpWithBuff)
						{
							hp = maxHpWithBuff;
						}
					}
				}

				// As in Damage, the barrier state is refreshed after every entry, so a break
				// partway through sends later entries to HP.
				brokeBarrier = (barrierHp <= 0);
				if (hp <= 0)
				{
					return true;
				}
			}

			return false;
		}
	}
}
