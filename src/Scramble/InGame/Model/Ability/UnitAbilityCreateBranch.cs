/*
 * Spawns branch units around the owner on a cooldown that speeds up with attack speed, until a set
 * number of them exist. Each spawn copies the owner's resurrection HP rate and card ID, takes the
 * next offset from a location list in turn, and goes into the branchUnits group that the cap
 * counts. The constructor reads the unit ID, spawn wait, interval, level offset, cap, location
 * set, move-to-position time and initial cooldown from parameters 0 to 7.
 */
using System.Collections.Generic;
using System.Linq;
using Scramble.Game.Master;
using Scramble.Stub.MasterAccessor;
using Scramble.InGame.Controller;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Stub.MasterDataModel;

namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityCreateBranch : UnitAbilityBase
    {
        private int m_abilityInterval;
        private int m_unitId;
        private int m_unitWaitTime;
        private int m_level;
        private FFloat32 m_abilityTimeCount;
        private int m_spawnMax;
        private F32Vector2[] m_spawnLocations;
        private int m_spawnPositionMoveTime;
        private int m_spawnLocationIndex;

        public UnitAbilityCreateBranch(AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            // 分身(隙間発動)要求
            m_unitId = abilityRecord.GetParameterFx(0).IntValue;
            // スポーン待機時間
            m_unitWaitTime = abilityRecord.GetParameterFx(1).IntValue;
            // 隙間発動時間
            m_abilityInterval = abilityRecord.GetParameterFx(2).IntValue;
            // 発動レベル
            m_level = abilityRecord.GetLevel();
            // レベル減算
            m_level += abilityRecord.GetParameterFx(3).IntValue;
            // 発動数量上限
            m_spawnMax = abilityRecord.GetParameterFx(4).IntValue;
            // スポーン位置
            var locations = UnitLocationMasterData.GetMaster(
                abilityRecord.GetParameterFx(5).IntValue).ToArray();
            // Only the x and z of each master offset are kept, as the board's 2D x and y. The list
            // must hold at least one entry, because each spawn indexes it and wraps the index by
            // its length.
            m_spawnLocations = new F32Vector2[locations.Length];
            for(int i = 0 ; i < m_spawnLocations.Length ; i++)
            {
                var offset = locations[i].offset;
                m_spawnLocations[i] = new F32Vector2(offset.x, offset.z);
            }
            m_spawnLocationIndex = 0;
            // スポーン位置に移動する時間
            m_spawnPositionMoveTime = abilityRecord.GetParameterFx(6).IntValue;

            // クールタイム
            m_abilityTimeCount.IntValue = abilityRecord.GetParameterFx(7).IntValue;
            // This collection is handed to every spawn request as a group, and the cap in
            // SolveAbility compares against its count.
            branchUnits = new LinkedList<Unit>();
        }
        public ICollection<Unit> branchUnits{get;private set;}

        public override void SolveAbility(Unit owner, InGameController controller)
        {
            if (branchUnits.Count >= m_spawnMax)
            {
                return;
            }

            // The cooldown falls by one step times the attack-speed multiplier, so a multiplier of
            // 2 halves the wait.
            FFloat32 buffRate = (FFloat32) owner.unitBuff.GetBuffQuantity(
                    BuffTargetStatus.ATTACK_SPEED,
                    BuffCalcOperator.INTEGRATION,
                    false
                    );
            m_abilityTimeCount -= TimeManager.RESOLUTION_MSEC * buffRate;
            if (m_abilityTimeCount < 0)
            {
                FFloat32 buffAdd = (FFloat32)owner.unitBuff.GetBuffQuantity(
                    BuffTargetStatus.ATTACK_SPEED,
                    BuffCalcOperator.ADDITION,
                    false
                );

                // On expiry, the interval minus any additive attack-speed bonus is added to the
                // overshoot. For example, an interval of 5000 with a bonus of 500 and a count of
                // -100 restarts at 4400.
                m_abilityTimeCount += m_abilityInterval - buffAdd;


                if (owner.unitSound.isEndSpawnVoice)
                {
                    Utility.PlayVoice(owner.unitSound.abilityVoice);
                }
                Utility.PlaySE(owner.unitSound.abilitySe);

                UnitArgBase unitArg = new UnitArgBase();
                // The level is the ability level plus parameter 3, so level 3 with -1 gives 2.
                unitArg.nowLevel = m_level;
                unitArg.SetWaitTime(m_unitWaitTime);
                unitArg.reductionMana = new FFloat32(0);
                unitArg.isPlaySpawnVoice = false;

                // 復活
                if (owner.unitHelth.isResurrect)
                {
                    unitArg.SetResurrectHpRate(owner.unitHelth.resurrectHpRate);
                }
                
                // 復活:カードID 継承
                var cardRecord = owner.unitCreateInfo.cardRecord;
                if (cardRecord != null)
                {
                    unitArg.SetCardID(cardRecord.GetID());
                }
                
                F32Vector2 ownerPosisiton = owner.unitBody.position;

                F32Vector2 spawnOffset = m_spawnLocations[m_spawnLocationIndex];
                // The y offset is mirrored when the owner's absolute board location is not 0, so
                // the same location data is flipped for the other side.
                spawnOffset = new F32Vector2(spawnOffset.x, 
                    spawnOffset.y *
                    ((int)Utility.GetBoardAbsoluteLocation(
                        owner.unitCreateInfo.ownerType) == 0 ? 1:-1));

                // Offsets are used in turn, so with three locations the indexes go 0, 1, 2, 0.
                m_spawnLocationIndex = (m_spawnLocationIndex + 1) % m_spawnLocations.Length;
                
                // When a move time is set, the unit spawns on the owner itself. It gets a special
                // forced-removal buff of that duration, aimed at the offset point with its effect
                // hidden, instead of appearing at that point directly.
                if (m_spawnPositionMoveTime > 0)
                {
                    unitArg.initAttachBuff = new UnitBuff.BuffData[]{
                        new UnitBuff.BuffData(0, m_spawnPositionMoveTime, owner.unitCreateInfo.ownerType) {
                            forcedRemoval = true,
                            forcedRemovalTarget = ownerPosisiton + spawnOffset,
                            isShowEffect = false,
                            buffKind = BuffKind.SPECIAL
                        }
                    };
                    spawnOffset = F32Vector2.kZero;
                }

                unitArg.groups = new ICollection<Unit>[] { branchUnits };
                int spawnTime = controller.time.boardTime.milliSec;
                var spawnRequest = new UnitSpawnRequest(
                        new F32Vector3(ownerPosisiton.x + spawnOffset.x,
                            new FFloat32(0),
                            ownerPosisiton.y + spawnOffset.y),
                        m_unitId,
                        owner.unitCreateInfo.ownerType,
                        unitArg,
                        spawnTime);

                controller.spawner.RequestSpawn(spawnRequest);
            }
            return;
        }
    }
}
