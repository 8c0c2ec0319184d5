/*
 * Respawns, once, the most recently dead servant of the owner's player at the owner's position.
 * SolveAbility copies the dead unit's level, card and resurrect unit id into a spawn request with
 * zero mana cost, the configured HP rate and no spawn voice. It then hands the request to the
 * spawner.
 */
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Stub.MasterAccessor;

namespace Scramble.InGame.Model.Ability
{
    /// <summary>
    /// 最後に死んだ仲間を復活させるアビリティ
    /// </summary>
    public class UnitAbilityResurrectLastDead : UnitAbilityBase
    {
        private bool m_isFinish;
        private FFloat32 m_hpRate;

        public UnitAbilityResurrectLastDead( AbilityRecord abilityRecord, Unit owner ) : base(abilityRecord)
        {
            // パラメータ取得
            m_hpRate = (FFloat32)(abilityRecord.GetParameterFx(0) / 100);

            m_isFinish = false;
        }

        /// <summary>
        /// アビリティの発動
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="controller"></param>
        public override void SolveAbility(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            // 多重発動防止
            if (m_isFinish == true)
            {
                return;
            }

            Unit lastDeadUnit = controller.board.GetPlayer(owner.unitCreateInfo.ownerType).lastDeadServant;

            // 死亡家来がいない
            if (lastDeadUnit == null)
            {
                // Returning here leaves m_isFinish false, so a later call can still resurrect once
                // a servant has died.
                return;
            }

            // ユニット作成情報の作成
            UnitArgBase unitArg = new UnitArgBase();
            unitArg.nowLevel = lastDeadUnit.unitCreateInfo.nowlevel;
            unitArg.SetCardID(lastDeadUnit.unitCreateInfo.cardRecord.GetID());
            unitArg.reductionMana = FFloat32.kZero;
            unitArg.SetResurrectHpRate(m_hpRate);
            unitArg.isPlaySpawnVoice = false;

            // スポーンのリクエスト
            UnitSpawnRequest request = new UnitSpawnRequest(new F32Vector3(owner.unitBody.position.x, FFloat32.kZero, owner.unitBody.position.y), lastDeadUnit.resurrectUnitId, lastDeadUnit.unitCreateInfo.ownerType, unitArg, 0);
            controller.spawner.RequestSpawn(request);

            // Set as soon as the request is queued, so every later call returns at the top.
            m_isFinish = true;
        }
    }
}
