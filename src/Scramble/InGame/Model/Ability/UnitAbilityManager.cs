/*
 * Builds and runs a unit's list of abilities. The constructor turns each ability record of the
 * unit into a concrete ability through AddAbility. SetQuestAbility may then append up to three
 * more from the unit's single ability at the chosen quest level. SolveMatchAbility is called with
 * a timing and resolves, in list order, each ability whose requirement matches, logging the
 * activation when the debug log is on. Record abilities are added first, so they resolve before
 * quest abilities for the same timing.
 */
using System.Collections.Generic;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityManager
    {
        /// <summary>
        /// Kept in resolution order; this class only ever appends to it and never removes entries.
        /// </summary>
        public List<UnitAbilityBase> m_abilitys;

        /// <summary>クエストに入るときのSingleAbilityで設定されたレベル</summary>
        private int m_singleAbilityLevel;

        /// <summary>
        /// Record abilities are added in the order GetAbilities returns them; records with timing
        /// NONE or a type with no case are dropped by AddAbility.
        /// </summary>
        public UnitAbilityManager(UnitRecord unitRecord, Unit owner)
        {
            m_abilitys = new List<UnitAbilityBase>();

            // 通常アビリティの追加
            List<AbilityRecord> abilitys = unitRecord.GetAbilities();
            foreach (AbilityRecord abilityRecord in abilitys)
            {
                AddAbility(abilityRecord, owner);
            }
        }

        /// <summary>
        /// クエスト選択時のユニットアビリティを作る
        /// </summary>
        ///
        /// <param name="unitRecord"></param>
        /// <param name="owner"></param>
        /// <param name="unitArg"></param>
        public void SetQuestAbility(UnitRecord unitRecord, Unit owner, UnitArgBase unitArg)
        {
            // アビリティ設定
            // シングルアビリティの設定
            Scramble.Game.Master.SingleAbilityMasterData singleAbility = unitRecord.GetSingleAbility();
            // A unit without a single ability gets no quest abilities and keeps
            // m_singleAbilityLevel at its earlier value, which is 0 unless set before.
            if (singleAbility == null)
            {
                return;
            }
            // アビリティの種類がクエストスキルでないなら何もしない
            if (singleAbility.ability_type != (int)Scramble.Game.Master.SingleAbilityMasterData.SINGLE_ABILITY_UNIT_TYPE.USE_ON_QUEST) { return; }
            // The level is stored before the check below, so the singleAbilityLevel property
            // reports it even when it is 0 or less and no ability is added.
            m_singleAbilityLevel = singleAbility.GetAbilityParam(unitArg.singleAbilityLevel);

            // A level of 0 or less creates no quest abilities at all.
            if (m_singleAbilityLevel <= 0)
            {
                return;
            }

            // An id of 0 marks an empty slot; each filled slot becomes its own record at the quest
            // level and the unit's rarity, added in slot order 1, 2, 3.
            if (singleAbility.unit_ability_id1 != 0)
            {
                AbilityRecord ability = AbilityRecord.Create(singleAbility.unit_ability_id1, m_singleAbilityLevel, unitArg.GetRarity());
                AddAbility(ability, owner);
            }

            if (singleAbility.unit_ability_id2 != 0)
            {
                AbilityRecord ability = AbilityRecord.Create(singleAbility.unit_ability_id2, m_singleAbilityLevel, unitArg.GetRarity());
                AddAbility(ability, owner);
            }

            if (singleAbility.unit_ability_id3 != 0)
            {
                AbilityRecord ability = AbilityRecord.Create(singleAbility.unit_ability_id3, m_singleAbilityLevel, unitArg.GetRarity());
                AddAbility(ability, owner);
            }
        }

        /// <summary>
        /// クエストスキルレベル
        /// </summary>
        public int singleAbilityLevel
        {
            get { return m_singleAbilityLevel; }
        }

        /// <summary>
        /// Maps a record's ability type to its concrete class and appends the new object; a record
        /// that cannot trigger, or whose type has no case, is skipped without error.
        /// </summary>
        public void AddAbility(AbilityRecord abilityRecord, Unit owner)
        {
            // スキルの条件タイミングがないならなにもしない
            if (abilityRecord.GetRequirementKind() == Scramble.Game.Master.UnitAbilityMasterData.AbilityTimming.NONE)
            {
                // Timing NONE is checked first, so such a record never builds an ability, and
                // constructor side effects such as the jump flag set by UnitAbilityJumpRiver do
                // not happen for it.
                return;
            }

            // アビリティの生成
            UnitAbilityBase ability = null;

            // Constructors run inside the switch and receive the owner, so some of them change the
            // unit at once, before the ability is in the list.
            Game.Master.UnitAbilityMasterData.AbilityType type = abilityRecord.GetAbilityType();

            switch (type)
            {
                case Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_INTERVAL:
                    ability = new UnitAbilityCreateInterVal(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_ONCE:
                    ability = new UnitAbilityCreateOnce(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.COUNT_DOWN_ATTACK:
                    ability = new UnitAbilityCountDownAttack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.BUFF:
                    ability = new UnitAbilityAddBuffToAttack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SELF_DAMAGE:
                    ability = new UnitAbilitySelfDamage(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SUICIDE:
                    ability = new UnitAbilitySuicide(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.STATUS_UP_ADD:
                    ability = new UnitAbilityStatusUpAdd(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.STATUS_UP_MULTIPLE:
                    ability = new UnitAbilityStatusUpMultiple(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.KILL_UP:
                    ability = new UnitAbilityKillUp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.ASSAULT:
                    ability = new UnitAbilityAssault(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.EXTENSION:
                    ability = new UnitAbilityExtensionRunning(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SUICIDE_ATTACK:
                    ability = new UnitAbilitySuicideAttack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.STAN:
                    ability = new UnitAbilityStan(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.EXPANSION_ATTACK_RANGE:
                    ability = new UnitAbilityExpansionAttackRange(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.EXPANSION_DAMAGE_RANGE:
                    ability = new UnitAbilityExpansionDamageRange(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.MANA_REDUCTION:
                    ability = new UnitAbilityManaReduction(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.DAMAGE_CUT:
                    ability = new UnitAbilityDamageCut(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SPECIAL_ATTACK:
                    ability = new UnitAbilitySpecialAttack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.KNOCK_BACK:
                    ability = new UnitAbilityKnockBack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SEARCH_BUFF:
                    ability = new UnitAbilitySearchBuff(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.HEAL:
                    ability = new UnitAbilityHeal(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.BARRIER:
                    ability = new UnitAbilityBarrier(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.MANA_GENERATION:
                    ability = new UnitAbilityManaGeneration(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.EXPANSION_ATTACK_AND_DAMAGE_RANGE:
                    ability = new UnitAbilityExpansionAttackEndDamageRange(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.JUMP_RIVER:
                    ability = new UnitAbilityJumpRiver(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SWIM:
                    ability = new UnitAbilitySwim(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.FORCED_MOVEMENT:
                    ability = new UnitAbilityForcedMovement(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.AROUND_BUFF:
                    ability = new UnitAbilityAroundBuff(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.CONTINUATION_DAMAGE_UP:
                    ability = new UnitAbilityContinuationDamageUp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.WARP:
                    ability = new UnitAbilityWarp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.INVINCIBLE_ATTACK:
                    ability = new UnitAbilityInvincibleAttack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_UNIT_RUSH:
                    ability = new UnitAbilityCreateRush(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.CHARGE_ATTACK:
                    ability = new UnitAbilityChargeAttack(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.DOUBLE_SUICIDE:
                    ability = new UnitAbilityDoubleSuicide(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.AFFECT_RIVER_SPAWN:
                    ability = new UnitAbilityAffectRiver(abilityRecord, owner); // 一瞬で作るので川にいると判定
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_ALTER_EGO:
                    ability = new UnitAbilityCreateBranch(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.VANISH_ALTER_EGO:
                    ability = new UnitAbilityVanishBranch(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.FROZEN_RIVER:
                    ability = new UnitAbilityFrozenRiver(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.HEAL_BARRIER:
                    ability = new UnitAbilityHealBarrier(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.RESURRECT_SERVANT:
                    ability = new UnitAbilityResurrectServant(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SPAWN_LEVLE_UP:
                    ability = new UnitAbilitySpawnLevelUp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.HEAL_UP:
                    ability = new UnitAbilityHealUp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.ASSAULT_ATTACK_UP:
                    ability = new UnitAbilityAssaultAttackUp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.ASSAULT_SPEED_UP:
                    ability = new UnitAbilityAssaultSpeedUp(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.ADD_MY_BARRIER:
                    ability = new UnitAbilityAddMyBarrier(abilityRecord, owner);  // 自分にバリアを張っていないならはる
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.BUFF_EXTENSION:
                    ability = new UnitAbilityBuffExtension(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.RIZE_SPAWN:
                    ability = new UnitAbilityRiseSpawn(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SINGLE_ABILITY_SPAWN:
                    ability = new UnitAbilitySpawnSingleAbilityLevel(abilityRecord, owner); // クエストアビリティのレベルでスポーン
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SLEEP:
                    ability = new UnitAbilitySleep(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.MELT_RIVER:
                    ability = new UnitAbilityMeltRiver(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.RESURRECT_LAST_DEAD:
                    ability = new UnitAbilityResurrectLastDead(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.CHANGE_RESURRECT_UNIT_ID:
                    ability = new UnitAbilityChangeResurrectUnitId(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.SET_BE_SEARCHED_COLLISION:
                    ability = new UnitAbilitySetBeSearchedCollision(abilityRecord, owner);
                    break;

                case Game.Master.UnitAbilityMasterData.AbilityType.AVOID_RIVER:
                    ability = new UnitAbilityAvoidRiver(abilityRecord, owner);
                    break;

                default:
                    // Types with no case return here instead of adding a null entry, so this
                    // method never appends null.
                    return;
            }
            m_abilitys.Add(ability);
        }

        /// <summary>
        /// Abilities that do not match the timing are not called, so any internal counters they
        /// keep stay unchanged for that call.
        /// </summary>
        public void SolveMatchAbility(Game.Master.UnitAbilityMasterData.AbilityTimming timming, Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            foreach (UnitAbilityBase ability in m_abilitys)
            {
                if (ability.IsMatchRequirement(timming) == true)
                {
                    // Each match runs fully before the next is checked, so a state set by an
                    // earlier ability, such as UnitStateJump, is already on the owner when later
                    // ones resolve.
                    ability.SolveAbility(owner, controller);

                    // Logging happens after the ability resolves, so the logged position is the
                    // one after its effect.
                    if (InGameDebugLog.enable == true)
                    {
                        DebugLogAbility(timming, owner, controller, ability);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one tab-separated line per activation: label, board time in ms, create id, name,
        /// owner side, x,y position, then ability name and timing.
        /// </summary>
        private void DebugLogAbility(Scramble.Game.Master.UnitAbilityMasterData.AbilityTimming timming, Unit owner, Scramble.InGame.Controller.InGameController controller, UnitAbilityBase ability)
        {
            // 発動してほしくないタイミングはログをだしません
            if (timming == Game.Master.UnitAbilityMasterData.AbilityTimming.ALWAYS ||
                timming == Game.Master.UnitAbilityMasterData.AbilityTimming.INTERVAL ||
                timming == Game.Master.UnitAbilityMasterData.AbilityTimming.STATE_CHANGE ||
                timming == Game.Master.UnitAbilityMasterData.AbilityTimming.NONE)
            {
                // This filter runs after SolveAbility has already run, so only the log line is
                // skipped, never the ability.
                return;
            }

            string text = "アビリティ発動\t";
            text += controller.time.boardTime.milliSec.ToString() + "\t";
            text += owner.unitCreateInfo.createId + "\t";
            text += owner.unitViewInfo.name + "\t";

            if (owner.unitCreateInfo.ownerType == Player.ConnectionType.HOME)
            {
                text += "HOME\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_1)
            {
                text += "VISITOR_1\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_2)
            {
                text += "VISITOR_2\t";
            }
            else if (owner.unitCreateInfo.ownerType == Player.ConnectionType.VISITOR_3)
            {
                text += "VISITOR_3\t";
            }
            else
            {
                // Any owner type other than HOME and the three visitors is written as NEUTRAL.
                text += "NEUTRAL\t";
            }

            text += owner.unitBody.position.x.ToString() + ",";
            text += owner.unitBody.position.y.ToString() + "\t";
            // Without a master record the ability name and timing are left out, but the line still
            // ends with a newline.
            if (ability.master != null)
            {
                text += ability.master.GetAbilityName() + " Timming:" + timming;
            }
            text += "\n";

            InGameDebugLog.PutLog(text);
        }
    }
}
