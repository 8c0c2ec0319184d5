/*
 * Tracks the timed stat changes on one unit and turns them into multipliers and view effects.
 * Incoming BuffData is queued with SetBuff and applied only at the end of UpdateAllBuff. That
 * method first ages every active Buff by one tick, drops expired ones and runs regeneration, then
 * moves the queue into the active list through AddBuff. AddBuff replaces an active buff that has
 * the same nonzero id, and plays sounds and one-shot effects only for buffs that are new. Stat
 * code reads combined values through GetBuffQuantity, where each BuffKind combines differently,
 * and effect state is read as the OR of all instance bits.
 */
using static Scramble.InGame.Model.Board;
using static Scramble.InGame.Model.Player;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.Game.Sound;
using Scramble.InGame.Controller;
using Scramble.InGame.Util;
using Scramble.InGame.View;
using Scramble.Stub.MasterAccessor;
using Scramble.Stub.MasterDataModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using Unity.IL2CPP.CompilerServices;
namespace Scramble.InGame.Model
{
	[Il2CppSetOption(Option.NullChecks, false)]
	public class UnitBuff
	{
		/// <summary>
		/// One stat change: the status it targets, its amount, and whether the amount is added or
		/// multiplied. Only quantity can change after construction.
		/// </summary>
		public class BuffContentData
		{
			private BuffTargetStatus m_targetStatusType;
			private BuffCalcOperator m_calcOperator;
			private FFloat64 m_quantity;
			public BuffTargetStatus targetStatusType
			{
				get
				{
					return m_targetStatusType;
				}
			}
			public BuffCalcOperator calcOperator
			{
				get
				{
					return m_calcOperator;
				}
			}
			public FFloat64 quantity
			{
				get
				{
					return m_quantity;
				}
				set
				{
					m_quantity = value;
				}
			}
			public BuffContentData(BuffTargetStatus type, FFloat64 quantity, BuffCalcOperator clacOperator)
			{
				this.m_targetStatusType = type;
				this.m_quantity = quantity;
				this.m_calcOperator = clacOperator;
			}
		}
		/// <summary>
		/// Template for a buff: id, duration, owning side, kind and a list of stat contents, plus
		/// flags for stun, forced removal, debuff immunity and regeneration. The regeneration timer
		/// lives here, so every Buff built from the same BuffData reads and advances the same
		/// timer.
		/// </summary>
		public class BuffData
		{
			private int m_id;
			private ConnectionType m_ownerType;
			private bool m_isShowEffect = true;
			private BuffKind m_buffKind = BuffKind.SPECIAL;
			private int m_originTime;
			private List<UnitBuff.BuffContentData> m_contents;
			private bool m_isAssaultBuff;
			private bool m_isStan;
			private bool m_forcedRemoval;
			private F32Vector2 m_forcedRemovalTarget;
			private int m_healIntervalTimer;
			private bool m_healBuff;
			private bool m_invalidDebuff;
			private UnitView.LoopBuffEffectBit m_buffEffectBits;
			public int id
			{
				get
				{
					return m_id;
				}
			}
			public ConnectionType ownertype
			{
				get
				{
					return m_ownerType;
				}
				set
				{
					m_ownerType = value;
				}
			}
			public bool isShowEffect
			{
				get
				{
					return m_isShowEffect;
				}
				set
				{
					m_isShowEffect = value;
				}
			}
			public int originTime
			{
				get
				{
					return m_originTime;
				}
				set
				{
					m_originTime = value;
				}
			}
			public List<UnitBuff.BuffContentData> contents
			{
				get
				{
					return m_contents;
				}
				set
				{
					m_contents = value;
				}
			}
			public bool isAssaultBuff
			{
				get
				{
					return m_isAssaultBuff;
				}
				set
				{
					m_isAssaultBuff = value;
				}
			}
			public bool isStan
			{
				get
				{
					return m_isStan;
				}
				set
				{
					m_isStan = value;
				}
			}
			public bool forcedRemoval
			{
				get
				{
					return m_forcedRemoval;
				}
				set
				{
					m_forcedRemoval = value;
				}
			}
			public F32Vector2 forcedRemovalTarget
			{
				get
				{
					return m_forcedRemovalTarget;
				}
				set
				{
					m_forcedRemovalTarget = value;
				}
			}
			public BuffKind buffKind
			{
				get
				{
					return m_buffKind;
				}
				set
				{
					m_buffKind = value;
				}
			}
			public bool isRegen
			{
				get
				{
					return m_healBuff;
				}
			}
			public BuffData(BuffRecord buffRecord, ConnectionType ownerSide)
			{
				this.m_id = buffRecord.GetBuffId();
				this.m_originTime = buffRecord.GetBuffTime();
				this.m_isAssaultBuff = false;
				this.m_isStan = false;
				this.m_buffEffectBits = (UnitView.LoopBuffEffectBit)0;
				this.m_forcedRemoval = false;
				this.m_invalidDebuff = buffRecord.GetInvalidDebuffEnable();
				this.m_buffKind = buffRecord.GetBuffKind();
				this.m_ownerType = ownerSide;
				this.m_contents = new List<UnitBuff.BuffContentData>();
				// A ratio of exactly 1, or a heal or damage-cut value of 0, is neutral and adds no
				// content. The order here (attack, break, attack speed, move speed, heal, damage
				// cut) matters because AddBuff picks the up or down sound from contents[0] only.
				// For example, an attack ratio of 0.8 with a move ratio of 1.3 plays the down
				// sound.
				FFloat64 quantity = new FFloat64(buffRecord.GetAttackRaito());
				if (quantity != FFloat64.kOne)
				{
					BuffTargetStatus type = BuffTargetStatus.ATTACK_POWER;
					UnitBuff.BuffContentData item = new UnitBuff.BuffContentData(type, quantity, BuffCalcOperator.INTEGRATION);
					this.m_contents.Add(item);
				}
				quantity = buffRecord.GetDestructionRaitoFx();
				if (quantity != FFloat64.kOne)
				{
					BuffTargetStatus type = BuffTargetStatus.BREAK_POWER;
					UnitBuff.BuffContentData item = new UnitBuff.BuffContentData(type, quantity, BuffCalcOperator.INTEGRATION);
					this.m_contents.Add(item);
				}
				quantity = buffRecord.GetAttackSpeedRaitoFx();
				if (quantity != FFloat64.kOne)
				{
					BuffTargetStatus type = BuffTargetStatus.ATTACK_SPEED;
					UnitBuff.BuffContentData item = new UnitBuff.BuffContentData(type, quantity, BuffCalcOperator.INTEGRATION);
					this.m_contents.Add(item);
				}
				quantity = buffRecord.GetSpeedRaitoFx();
				if (quantity != FFloat64.kOne)
				{
					BuffTargetStatus type = BuffTargetStatus.MOVE_SPEED;
					UnitBuff.BuffContentData item = new UnitBuff.BuffContentData(type, quantity, BuffCalcOperator.INTEGRATION);
					this.m_contents.Add(item);
				}
				quantity = new FFloat64(buffRecord.GetHealValue());
				if (quantity != FFloat64.kZero)
				{
					BuffTargetStatus type = BuffTargetStatus.HEAL;
					UnitBuff.BuffContentData item = new UnitBuff.BuffContentData(type, quantity, BuffCalcOperator.ADDITION);
					this.m_contents.Add(item);
					this.m_healBuff = true;
				}
				// Damage cut is stored with the INTEGRATION operator, but IsBuff judges it against
				// zero, so any positive cut counts as an upgrade.
				quantity = buffRecord.GetDamageCutRatioFx();
				if (quantity != FFloat64.kZero)
				{
					BuffTargetStatus type = BuffTargetStatus.DAMAGE_CUT;
					UnitBuff.BuffContentData item = new UnitBuff.BuffContentData(type, quantity, BuffCalcOperator.INTEGRATION);
					this.m_contents.Add(item);
				}
			}
			/// <summary>
			/// Creates a bare buff with no contents. Kind stays SPECIAL, isShowEffect stays true
			/// and debuff immunity stays off unless set afterwards.
			/// </summary>
			public BuffData(int id, int time, ConnectionType ownerSide)
			{
				this.m_id = id;
				this.m_originTime = time;
				this.m_contents = new List<UnitBuff.BuffContentData>();
				this.m_isStan = false;
				this.m_ownerType = ownerSide;
			}
			/// <summary>
			/// Called once per tick for each live buff. The timer starts at 0, so the first tick
			/// drops it below zero and heals at once. After that it counts down by RESOLUTION_MSEC
			/// per tick and heals each time it passes below zero, then resets to
			/// BUFF_HEAL_INTERVAL_MSEC.
			/// </summary>
			public void UpdateHeal(Unit owner, InGameController controller)
			{
				if (!this.m_healBuff)
				{
					return;
				}
				this.m_healIntervalTimer -= TimeManager.RESOLUTION_MSEC;
				if (this.m_healIntervalTimer < 0)
				{
					this.m_healIntervalTimer = GameDefines.BUFF_HEAL_INTERVAL_MSEC;
					owner.unitHelth.AddHeal(owner, controller, this.GetHealValue());
				}
			}
			/// <summary>
			/// Returns the integer part of the first HEAL content's amount, or 0 when there is
			/// none.
			/// </summary>
			private int GetHealValue()
			{
				foreach (UnitBuff.BuffContentData buffContentData in this.m_contents)
				{
					if (buffContentData.targetStatusType == BuffTargetStatus.HEAL)
					{
						return buffContentData.quantity.IntValue;
					}
				}
				return 0;
			}
			public bool invalidDebuff
			{
				get
				{
					return this.m_invalidDebuff;
				}
				set
				{
					this.m_invalidDebuff = value;
				}
			}
			public UnitView.LoopBuffEffectBit buffEffectBits
			{
				get
				{
					return this.m_buffEffectBits;
				}
				set
				{
					this.m_buffEffectBits = value;
				}
			}
		}
		/// <summary>
		/// One active instance of a BuffData on a unit, with its own remaining time and effect
		/// bits.
		/// </summary>
		public class Buff
		{
			public UnitBuff.BuffData m_buffData;
			public int m_remainingTime;
			private UnitView.LoopBuffEffectBit m_buffEffectBits;
			public UnitBuff.BuffData buffData
			{
				get
				{
					return this.m_buffData;
				}
			}
			public int remainingTime
			{
				get
				{
					return this.m_remainingTime;
				}
				set
				{
					this.m_remainingTime = value;
				}
			}
			public UnitView.LoopBuffEffectBit buffEffectBits
			{
				get
				{
					return this.m_buffEffectBits;
				}
				set
				{
					this.m_buffEffectBits = value;
				}
			}
			public Buff(UnitBuff.BuffData data)
			{
				this.m_buffData = data;
				// Each instance starts with the template's full duration. Effect bits are copied
				// only for visible buffs, so hidden buffs add nothing to GetBuffEffectBits.
				this.m_remainingTime = data.originTime;
				if (this.m_buffData.isShowEffect)
				{
					this.m_buffEffectBits = this.m_buffData.buffEffectBits;
					return;
				}
				this.m_buffEffectBits = (UnitView.LoopBuffEffectBit)0;
			}
		}
		/// <summary>
		/// m_buffs holds active instances; m_buffPool holds data queued by SetBuff until the next
		/// UpdateAllBuff.
		/// </summary>
		private List<UnitBuff.Buff> m_buffs;
		private List<UnitBuff.BuffData> m_buffPool;
		public List<UnitBuff.Buff> buffs
		{
			get
			{
				return this.m_buffs;
			}
		}
		public UnitBuff()
		{
			this.m_buffs = new List<UnitBuff.Buff>();
			this.m_buffPool = new List<UnitBuff.BuffData>();
		}
		/// <summary>
		/// Runs once per tick. The loop walks backward so that removing an expired buff does not
		/// shift the entries still to be visited. A buff whose remaining time reaches 0 or less is
		/// removed before it can heal on that tick.
		/// </summary>
		public void UpdateAllBuff(Unit owner, InGameController controller)
		{
			for (int i = this.m_buffs.Count - 1; i >= 0; i--)
			{
				UnitBuff.Buff buff = this.m_buffs[i];
				buff.remainingTime -= TimeManager.RESOLUTION_MSEC;
				if (buff.remainingTime <= 0)
				{
					this.m_buffs.Remove(buff);
				}
				else
				{
					buff.buffData.UpdateHeal(owner, controller);
				}
			}
			// Queued buffs are applied after aging, so a buff added on this tick loses no time
			// until the next call.
			this.RegistryPoolBuffs(owner, controller);
		}
		/// <summary>
		/// Removes every active buff flagged isAssaultBuff, walking backward so removal is safe.
		/// Entries still waiting in the pool are not touched.
		/// </summary>
		public void DeleteAssaultBuff(Unit owner, InGameController controller)
		{
			for (int i = this.m_buffs.Count - 1; i >= 0; i--)
			{
				if (this.m_buffs[i].buffData.isAssaultBuff)
				{
					this.m_buffs.Remove(this.m_buffs[i]);
				}
			}
		}
		/// <summary>
		/// Applies the queue. Debuff immunity from either a queued buff or an active one blocks
		/// queued DEBUFF entries and also strips active DEBUFF buffs. The immunity buff itself is
		/// added in the same pass.
		/// </summary>
		private void RegistryPoolBuffs(Unit owner, InGameController controller)
		{
			bool blockDebuffs = false;
			foreach (UnitBuff.BuffData pooled in this.m_buffPool)
			{
				if (pooled.invalidDebuff)
				{
					blockDebuffs = true;
					break;
				}
			}
			blockDebuffs |= this.HasInvalidDebuff();
			foreach (UnitBuff.BuffData pooled in this.m_buffPool)
			{
				if (blockDebuffs && pooled.buffKind == BuffKind.DEBUFF)
				{
					continue;
				}
				UnitBuff.Buff buff = new UnitBuff.Buff(pooled);
				this.AddBuff(buff, owner, controller);
			}
			if (blockDebuffs)
			{
				for (int i = this.m_buffs.Count - 1; i >= 0; i--)
				{
					if (this.m_buffs[i].buffData.buffKind == BuffKind.DEBUFF)
					{
						this.m_buffs.Remove(this.m_buffs[i]);
					}
				}
			}
			// The queue is emptied on every call, so a queued buff is applied at most once.
			this.m_buffPool.Clear();
		}
		/// <summary>
		/// Decides whether one content is an upgrade, which chooses the sound and effect. An
		/// upgrade is a positive damage cut, a positive additive amount, or a multiplier above 1.
		/// For example, INTEGRATION 1.2 is an upgrade, while 0.8 and exactly 1 both count as
		/// downgrades.
		/// </summary>
		private bool IsBuff(UnitBuff.BuffContentData data)
		{
			if (data.targetStatusType == BuffTargetStatus.DAMAGE_CUT)
			{
				if (data.quantity > FFloat64.kZero)
				{
					return true;
				}
			}
			else if (data.calcOperator == BuffCalcOperator.ADDITION)
			{
				if (data.quantity > FFloat64.kZero)
				{
					return true;
				}
			}
			else if (data.calcOperator == BuffCalcOperator.INTEGRATION && data.quantity > FFloat64.kOne)
			{
				return true;
			}
			return false;
		}
		private void AddBuff(UnitBuff.Buff buff, Unit owner, InGameController controller)
		{
			// Writes a tab-separated debug line with board time, unit id, name, side, position and
			// buff id.
			if (InGameDebugLog.enable && InGameDebugLog.isBuffLog)
			{
				string text = "バフ付与\t\t";
				text = text + controller.time.boardTime.milliSec.ToString() + "\t";
				text = text + owner.unitCreateInfo.createId + "\t";
				text = text + owner.unitViewInfo.name + "\t";
				if (owner.unitCreateInfo.ownerType == ConnectionType.HOME)
				{
					text += "HOME\t";
				}
				else if (owner.unitCreateInfo.ownerType == ConnectionType.VISITOR_1)
				{
					text += "VISITOR_1\t";
				}
				else if (owner.unitCreateInfo.ownerType == ConnectionType.VISITOR_2)
				{
					text += "VISITOR_2\t";
				}
				else if (owner.unitCreateInfo.ownerType == ConnectionType.VISITOR_3)
				{
					text += "VISITOR_3\t";
				}
				else
				{
					text += "NEUTRAL\t";
				}
				text = text + owner.unitBody.position.x.ToString() + ",";
				text = text + owner.unitBody.position.y.ToString() + "\t";
				text += "BuffID\t";
				text += buff.buffData.id.ToString();
				text += "\n";
				InGameDebugLog.PutLog(text);
			}
			// Id 0 never replaces anything. Any other id removes every active buff with that id,
			// so reapplying it refreshes the duration instead of stacking.
			bool isReplaced = false;
			if (buff.buffData.id != 0)
			{
				for (int i = this.m_buffs.Count - 1; i >= 0; i--)
				{
					if (this.m_buffs[i].buffData.id == buff.buffData.id)
					{
						this.m_buffs.Remove(this.m_buffs[i]);
						isReplaced = true;
					}
				}
			}
			this.m_buffs.Add(buff);
			// A buff owned by the opposing side sets isWakeUp on the unit.
			if (Utility.GetBoardSide(owner.unitCreateInfo.ownerType, buff.buffData.ownertype) == Side.ENEMY_TEAM)
			{
				owner.isWakeUp = true;
			}
			if (buff.buffData.invalidDebuff)
			{
				buff.buffEffectBits |= UnitView.LoopBuffEffectBit.INVALID_DEBUFF;
			}
			if (buff.buffData.isRegen)
			{
				buff.buffEffectBits |= UnitView.LoopBuffEffectBit.REGEN;
			}
			// An HP content refills the unit's health on every application, refreshes included.
			foreach (UnitBuff.BuffContentData content in buff.buffData.contents)
			{
				if (content.targetStatusType == BuffTargetStatus.HP)
				{
					owner.unitHelth.FullHpDirect(owner);
				}
			}
			// Refreshes stop here, so the stun effect, the sound and the one-shot effects play
			// only when the id was not already active.
			if (isReplaced)
			{
				return;
			}
			if (buff.buffData.isStan)
			{
				owner.unitViewInfo.view.SetOnceBuffEffect(UnitView.OnceBuffEffectType.STUN, controller.viewManager);
			}
			// A buff without contents, such as a bare stun, gets no sound.
			if (buff.buffData.contents.Count <= 0)
			{
				return;
			}
			if (this.IsBuff(buff.buffData.contents[0]))
			{
				Utility.PlaySE(SoundNameList.SE.STATUS_UP, 0f);
			}
			else
			{
				Utility.PlaySE(SoundNameList.SE.STATUS_DOWN, 0f);
			}
			// Reserves one effect per content. Contents on a stat the unit cannot use are skipped
			// by continue, such as attack on a UnitAttackNone unit or move speed on an immovable
			// one. Damage cut has an effect only in the upgrade branch, and BREAK_POWER and HEAL
			// never get one.
			foreach (UnitBuff.BuffContentData content in buff.buffData.contents)
			{
				UnitView.OnceBuffEffectType type = UnitView.OnceBuffEffectType.NONE;
				if (this.IsBuff(content))
				{
					switch (content.targetStatusType)
					{
					case BuffTargetStatus.ATTACK_POWER:
						if (owner.unitAttack is UnitAttackNone)
						{
							continue;
						}
						type = UnitView.OnceBuffEffectType.ATTACK_UP_CONTENT;
						break;
					case BuffTargetStatus.ATTACK_SPEED:
						if (owner.unitAttack is UnitAttackNone)
						{
							continue;
						}
						type = UnitView.OnceBuffEffectType.ATTACK_SPEED_UP_CONTENT;
						break;
					case BuffTargetStatus.MOVE_SPEED:
						if (!owner.unitMove.isMovable)
						{
							continue;
						}
						type = UnitView.OnceBuffEffectType.MOVE_SPEED_UP_CONTENT;
						break;
					case BuffTargetStatus.DAMAGE_CUT:
						type = UnitView.OnceBuffEffectType.DAMAGE_CUT;
						break;
					}
				}
				else
				{
					switch (content.targetStatusType)
					{
					case BuffTargetStatus.ATTACK_POWER:
						if (owner.unitAttack is UnitAttackNone)
						{
							continue;
						}
						type = UnitView.OnceBuffEffectType.ATTACK_DOWN_CONTENT;
						break;
					case BuffTargetStatus.ATTACK_SPEED:
						if (owner.unitAttack is UnitAttackNone)
						{
							continue;
						}
						type = UnitView.OnceBuffEffectType.ATTACK_SPEED_DOWN_CONTENT;
						break;
					case BuffTargetStatus.MOVE_SPEED:
						if (!owner.unitMove.isMovable)
						{
							continue;
						}
						type = UnitView.OnceBuffEffectType.MOVE_SPEED_DOWN_CONTENT;
						break;
					}
				}
				if (type != UnitView.OnceBuffEffectType.NONE)
				{
					owner.unitViewInfo.view.ReserveOnceBuffEffect(type, owner.unitViewInfo.size, controller.viewManager);
				}
			}
		}
		/// <summary>
		/// True when the content targets a stat this unit lacks: attack power, attack speed or
		/// break power on a UnitAttackNone unit, or move speed on a unit that cannot move.
		/// </summary>
		public bool isNoBuff(UnitBuff.BuffContentData content, Unit unit)
		{
			return (content.targetStatusType == BuffTargetStatus.ATTACK_POWER && unit.unitAttack is UnitAttackNone) || (content.targetStatusType == BuffTargetStatus.ATTACK_SPEED && unit.unitAttack is UnitAttackNone) || (content.targetStatusType == BuffTargetStatus.BREAK_POWER && unit.unitAttack is UnitAttackNone) || (content.targetStatusType == BuffTargetStatus.MOVE_SPEED && !unit.unitMove.isMovable);
		}
		/// <summary>
		/// Only queues the buff; it takes effect at the end of the next UpdateAllBuff.
		/// </summary>
		public void SetBuff(UnitBuff.BuffData buff)
		{
			this.m_buffPool.Add(buff);
		}
		/// <summary>
		/// Combines every active content that matches both status and operator. BUFF entries keep
		/// only the strongest, DEBUFF entries keep only the weakest, and SPECIAL entries all stack.
		/// For INTEGRATION each part starts at 1, so a BUFF below 1 or a DEBUFF above 1 has no
		/// effect. For example, BUFFs 1.2 and 1.5, DEBUFF 0.8 and SPECIAL 1.1 give 1.5 × 0.8 × 1.1
		/// = 1.32. For ADDITION the parts start at 0 and are summed. With skipNoEffect set, buffs
		/// whose isShowEffect is false are ignored.
		/// </summary>
		public FFloat64 GetBuffQuantity(BuffTargetStatus buffType, BuffCalcOperator calcOperator, bool skipNoEffect = false)
		{
			FFloat64 result = default(FFloat64);
			FFloat64 buffPart = default(FFloat64);
			FFloat64 debuffPart = default(FFloat64);
			FFloat64 specialPart = default(FFloat64);
			if (calcOperator == BuffCalcOperator.INTEGRATION)
			{
				result = 1;
				buffPart = 1;
				debuffPart = 1;
				specialPart = 1;
			}
			// For damage cut the BUFF part starts at 0, so the largest positive cut is kept
			// instead of being raised to a neutral 1.
			if (buffType == BuffTargetStatus.DAMAGE_CUT)
			{
				buffPart = 0;
			}
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffData.isShowEffect || !skipNoEffect)
				{
					foreach (UnitBuff.BuffContentData content in buff.buffData.contents)
					{
						if (content.targetStatusType == buffType && content.calcOperator == calcOperator)
						{
							switch (buff.buffData.buffKind)
							{
							case BuffKind.BUFF:
								if (content.quantity > buffPart)
								{
									buffPart = content.quantity;
								}
								break;
							case BuffKind.DEBUFF:
								if (content.quantity < debuffPart)
								{
									debuffPart = content.quantity;
								}
								break;
							case BuffKind.SPECIAL:
								if (calcOperator == BuffCalcOperator.ADDITION)
								{
									specialPart += content.quantity;
								}
								else
								{
									specialPart *= content.quantity;
								}
								break;
							}
						}
					}
				}
			}
			if (calcOperator == BuffCalcOperator.ADDITION)
			{
				result = buffPart + debuffPart + specialPart;
			}
			else
			{
				result = buffPart * debuffPart * specialPart;
			}
			return result;
		}
		/// <summary>
		/// True if any active buff with nonzero instance effect bits has a content on this status
		/// above 1.01. The margin keeps values that are only slightly above 1 from counting.
		/// </summary>
		public bool IsUpBuff(BuffTargetStatus type)
		{
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffEffectBits == (UnitView.LoopBuffEffectBit)0)
				{
					continue;
				}
				foreach (UnitBuff.BuffContentData content in buff.buffData.contents)
				{
					if (content.targetStatusType == type && content.quantity.FloatValue > 1.01f)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Same check for values below 0.99, but this one filters on the BuffData's effect bits
		/// instead of the instance's.
		/// </summary>
		public bool IsDownBuff(BuffTargetStatus type)
		{
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffData.buffEffectBits == (UnitView.LoopBuffEffectBit)0)
				{
					continue;
				}
				foreach (UnitBuff.BuffContentData content in buff.buffData.contents)
				{
					if (content.targetStatusType == type && content.quantity.FloatValue < 0.99f)
					{
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Gives one strength figure: the product of the four stat multipliers (hidden buffs
		/// skipped), times 1 plus twice the damage cut. For example, attack 1.2 with the rest at 1
		/// and a 0.25 cut gives 1.2 × 1.5 = 1.8.
		/// </summary>
		public FFloat64 GetTotalBuffQuantity()
		{
			FFloat64 total = new FFloat64(1);
			total *= this.GetBuffQuantity(BuffTargetStatus.ATTACK_POWER, BuffCalcOperator.INTEGRATION, true);
			total *= this.GetBuffQuantity(BuffTargetStatus.ATTACK_SPEED, BuffCalcOperator.INTEGRATION, true);
			total *= this.GetBuffQuantity(BuffTargetStatus.BREAK_POWER, BuffCalcOperator.INTEGRATION, true);
			total *= this.GetBuffQuantity(BuffTargetStatus.MOVE_SPEED, BuffCalcOperator.INTEGRATION, true);
			FFloat64 damageCutFactor = 1 + this.GetBuffQuantity(BuffTargetStatus.DAMAGE_CUT, BuffCalcOperator.INTEGRATION, true) * 2;
			return total *= damageCutFactor;
		}
		/// <summary>
		/// Returns the union of bits across all active instances, or 0 when there are none.
		/// </summary>
		public UnitView.LoopBuffEffectBit GetBuffEffectBits()
		{
			UnitView.LoopBuffEffectBit loopBuffEffectBit = (UnitView.LoopBuffEffectBit)0;
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				loopBuffEffectBit |= buff.buffEffectBits;
			}
			return loopBuffEffectBit;
		}
		public bool IsStan()
		{
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffData.isStan)
				{
					return true;
				}
			}
			return false;
		}
		public bool HasInvalidDebuff()
		{
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffData.invalidDebuff)
				{
					return true;
				}
			}
			return false;
		}
		public bool HasForcedRemoval()
		{
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffData.forcedRemoval)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the first active forced-removal buff in list order, or null when there is none.
		/// </summary>
		public UnitBuff.Buff GetForcedRemovalBuff()
		{
			foreach (UnitBuff.Buff buff in this.m_buffs)
			{
				if (buff.buffData.forcedRemoval)
				{
					return buff;
				}
			}
			return null;
		}
		/// <summary>
		/// ADD maps to ADDITION; MULT and every other value map to INTEGRATION.
		/// </summary>
		public static BuffCalcOperator ConvertCalcOperator(CardParamCalc.CalcType calcOperator)
		{
			if (calcOperator == CardParamCalc.CalcType.ADD)
			{
				return BuffCalcOperator.ADDITION;
			}
			if (calcOperator != CardParamCalc.CalcType.MULT)
			{
				return BuffCalcOperator.INTEGRATION;
			}
			return BuffCalcOperator.INTEGRATION;
		}
	}
}
