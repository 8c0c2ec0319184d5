/*
 * Grants mana at a fixed interval to every player on the owner's board side. SolveAbility counts
 * down by TimeManager.RESOLUTION_MSEC per call. When the count reaches zero, it adds the mana,
 * shows a popup over the unit and plays the ability voice and SE. It then moves a unit whose
 * attack is UnitAttackNone into UnitStateAttack and restarts the countdown.
 */
using PRIVAVO;
namespace Scramble.InGame.Model.Ability
{
    public class UnitAbilityManaGeneration : UnitAbilityBase
    {
        /// <summary>
        /// Interval in milliseconds from parameter 0; the counter starts full, so the first grant
        /// comes after a whole interval and not on the first call.
        /// </summary>
        private int m_generateLimitMSec;
        private int m_timeCount;

        private PRIVAVO.Unity.FixedPoint.FFloat64 m_mana;

        public UnitAbilityManaGeneration(Scramble.Stub.MasterAccessor.AbilityRecord abilityRecord, Unit owner) : base(abilityRecord)
        {
            m_generateLimitMSec = abilityRecord.GetParameterFx(0).IntValue;
            m_timeCount = m_generateLimitMSec;
            m_mana = abilityRecord.GetParameterFx(1);
        }

        public override void SolveAbility(Unit owner, Scramble.InGame.Controller.InGameController controller)
        {
            m_timeCount -= TimeManager.RESOLUTION_MSEC; // frame

            if (m_timeCount <= 0)
            {
                // Each player on the owner's side gets the full amount, not a share of it.
                Player[] players = controller.board.GetPlayers(Utility.GetBoardSide(owner.unitCreateInfo.ownerType));

                foreach (Player player in players)
                {
                    player.mana.AddMana((PRIVAVO.Unity.FixedPoint.FFloat32)m_mana);
                }
                Scramble.InGame.View.UseManaValuePopupView manaGenerationPopup =
                    controller.viewManager.objectPool.InstantiatePrefab(controller.viewManager.generateManaValuePopupVIew.gameObject, controller.viewManager.hudCanvas.transform).GetComponent<Scramble.InGame.View.UseManaValuePopupView>();

                UnityEngine.Vector2 scPos = InputChecker.Cast3dPositionToUIView(owner.GetUIPosition());

                manaGenerationPopup.SetStatusStartTween(m_mana.IntValue, scPos, controller.viewManager.objectPool);
                manaGenerationPopup.FriendMode();

                // ボイス再生
                if (owner.unitSound.isEndSpawnVoice == true)
                {
                    Utility.PlayVoice(owner.unitSound.abilityVoice);
                }

                // SE再生
                Utility.PlaySE(owner.unitSound.abilitySe);

                // まだ攻撃していないユニットは攻撃させる
                if( owner.unitAttack is UnitAttackNone )
                {
                    owner.currentState = UnitStateChanger.GetState(owner, controller, typeof(UnitStateAttack) );
                }

                // Reset to the full interval, dropping any overshoot below zero, so the real
                // period is rounded up to a whole number of RESOLUTION_MSEC steps.
                m_timeCount = m_generateLimitMSec;
            }


        }
    }
}
