/*
 * Drives the ghost units shown while a card is being placed on the board, and marks the board
 * units that the card would affect or that would target it. The first unit passed to AddUnit
 * becomes the lead, so AddUnit must run before UpdateView, IsCannnotMovable or GetBody. UpdateView
 * moves the lead to the pointer and syncs every preview body to its view. It then refreshes the UI
 * and range display, and runs MarkEffectiveUnit and MarkTargetingUnit according to the card type.
 * MarkEffectiveUnit sets m_onField, which lets HideTargetIconAllUnit run once afterwards.
 * PreviewUnitsInfo is a view-less variant that keeps only a body and an immobility flag.
 */
using DG.Tweening;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Lib.Util;
using Scramble.Stub;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scramble.InGame.Model
{
    public class PreviewUnits : IPreviewUnits
    {
        /// <summary>
        /// Lead unit: the first unit added since the list was last empty. It supplies the card
        /// record, target team, attack range and body used by the other methods.
        /// </summary>
        private Unit m_prevUnit;
        /// <summary>
        /// Set by MarkEffectiveUnit and cleared by HideTargetIconAllUnit, so the hide pass runs
        /// only after a marking pass.
        /// </summary>
        private bool m_onField = false;
        private List<Unit> m_prevUnits = new List<Unit>();

        public PreviewUnits() { }

        /// <summary>
        /// A unit added to an empty list becomes the lead. Later additions only join the list, so
        /// the lead stays fixed until DeleteUnit clears the list.
        /// </summary>
        public void AddUnit(Unit unit)
        {
            if(m_prevUnits.Count == 0)
            {
                m_prevUnit = unit;
            }
            
            m_prevUnits.Add(unit);
        }

        public void UpdateView(InGameController controller, F32Vector3 pos)
        {
            // The board is 2D on the world XZ plane, so pointer (3, 0, 5) puts the lead's body at
            // (3, 5).
            m_prevUnit.unitBody.position = new F32Vector2(pos.x, pos.z);

            foreach(var unit in m_prevUnits)
            {
                // The lead is also in this list. When it has a UI view, its body is overwritten
                // here with its view's world position.
                if(unit.unitViewInfo.uiView != null)
                {
                    var position = unit.unitViewInfo.view.gameObject.transform.position;
                    unit.unitBody.position = new F32Vector2(position.x, position.z);
                    unit.unitViewInfo.uiView.UpdatePosition(unit, controller);
                }

                if(unit.unitViewInfo.view != null)
                {
                    unit.unitViewInfo.view.UpdateCannotRange(unit, controller);
                }
            }

            var cardRecord = m_prevUnit.unitCreateInfo.cardRecord;
            var cardType = cardRecord.GetCardType();
            // Magic and lord-spell cards also mark servants (the flag is true), while an attacking
            // artifact marks only non-servant units. An artifact can therefore reach both this
            // branch and the targeting pass below.
            if (cardType == CardMasterData.eCardType.MAGIC || cardType == CardMasterData.eCardType.LORD_SPELL)
            {
                MarkEffectiveUnit(m_prevUnit, controller, true);
            }
            else if(IsAttackArtifact(cardRecord))
            {
                MarkEffectiveUnit(m_prevUnit, controller, false);
            }

            if(cardType == CardMasterData.eCardType.SERVANT || cardType == CardMasterData.eCardType.ARTIFACT)
            {
                MarkTargetingUnit(m_prevUnit, controller);
            }
        }

        /// <summary>
        /// True only for an artifact card whose unit record targets a team other than FRIEND and
        /// has an attack kind other than NONE.
        /// </summary>
        private bool IsAttackArtifact(Stub.MasterAccessor.CardRecord cardRecord)
        {
            if (cardRecord.GetCardType() != CardMasterData.eCardType.ARTIFACT) return false;
            var unitRecord = cardRecord.GetUnitRecord();
            if (unitRecord.GetTargetTeam() == UnitMasterData.AttackTargetTeam.FRIEND) return false;
            if (unitRecord.GetAttackType() == UnitMasterData.AttackKind.NONE) return false;
            return true;
        }

        /// <summary>
        /// The UI is hidden by scaling it to zero rather than deactivating it, so its GameObjects
        /// stay active. Units without a UI view are skipped.
        /// </summary>
        public void SetUIActive(bool flag)
        {
            foreach (var unit in m_prevUnits)
            {
                if (unit.unitViewInfo.uiView != null)
                {
                    if (flag)
                    {
                        unit.unitViewInfo.uiView.gameObject.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        unit.unitViewInfo.uiView.gameObject.transform.localScale = Vector3.zero;
                    }
                }
            }
        }

        /// <summary>
        /// Each call moves every view up one level, to its grandparent. A view whose parent is
        /// already the root goes to the scene root, and a view with no parent at all throws.
        /// </summary>
        public void MoveUpParent()
        {
            foreach (var unit in m_prevUnits)
            {
                unit.unitViewInfo.view.transform.SetParent(unit.unitViewInfo.view.transform.parent.parent);
            }
        }

        /// <summary>
        /// Returns each view to the pool and empties the list. m_prevUnit still points at the old
        /// lead until the next AddUnit replaces it.
        /// </summary>
        public void DeleteUnit(ObjectPoolManager pool)
        {
            foreach(var unit in m_prevUnits)
            {
                unit.DeleteView(pool);
            }

            m_prevUnits.Clear();
        }

        /// <summary>
        /// Collects every unit owned by the players on the team the lead targets. It keeps those
        /// that pass IsEffectTargetUnit and fall inside the lead's attack range, then marks each
        /// one and its linked unit.
        /// </summary>
        private void MarkEffectiveUnit(Unit searcher, InGameController controller, bool isMarkServant)
        {
            // Set before the team check, so an early return for an unhandled team still enables
            // the later hide pass.
            m_onField = true;
          
            var targetUnits = new List<Unit>().ToList();
            var targetTeam = m_prevUnit.master.GetTargetTeam();
            if(targetTeam == UnitMasterData.AttackTargetTeam.FRIEND)
            {
                var myTeamPlayers = controller.board.GetMyTeamPlayers();
                foreach(var player in myTeamPlayers)
                {
                    targetUnits.AddRange(player.unitPool.units);
                }
            }
            else if(targetTeam == UnitMasterData.AttackTargetTeam.ENEMY)
            {
                var rivalTeamPlayers = controller.board.GetRivalTeamPlayers();
                foreach (var player in rivalTeamPlayers)
                {
                    targetUnits.AddRange(player.unitPool.units);
                }
            }
            else
            {
                return;
            }
            

            foreach (var target in targetUnits)
            {
                if(!isMarkServant && target.unitCreateInfo.unitType == UnitMasterData.UnitType.SERVANT)
                {
                    continue;
                }
                
                if(!IsEffectTargetUnit(searcher, target))
                {
                    continue;
                }

                // Hit test uses the lead's attack range against each target's own collision shape,
                // not just its centre.
                if(UnitAttackBase.isHitUnit(m_prevUnit, m_prevUnit.unitAttack.attackRange, target, target.unitBody.GetCollision(), controller, true))
                {
                    target.unitViewInfo.MarkCardEffect();

                    // A linked unit is marked together with its partner, so both halves show the
                    // effect.
                    if(target.unitHelth.isLink)
                    {
                        target.unitHelth.linkUnit.unitViewInfo.MarkCardEffect();
                    }
                }
            }
        }

        /// <summary>
        /// Rejects dead units, spell-like units, bridges and magic shots. It also rejects units
        /// with neither a UI view nor a link, and units to which the searcher's target selector
        /// gives priority 0.
        /// </summary>
        private bool IsEffectTargetUnit(Unit searcher, Unit target)
        {
            if (target.unitHelth.isDead) return false;

            var enemyUnitType = target.unitCreateInfo.unitType;
            if (enemyUnitType == UnitMasterData.UnitType.MAGIC || enemyUnitType == UnitMasterData.UnitType.LORDSPELL ||
                enemyUnitType == UnitMasterData.UnitType.BRIDGE || enemyUnitType == UnitMasterData.UnitType.MAGIC_SHOT) return false;

            if(target.unitViewInfo.uiView == null && !target.unitHelth.isLink) return false;

            if (searcher.unitAttack.targetSelecter.GetPriority(target) == 0) return false;

            return true;
        }

        /// <summary>
        /// Only rival units are checked, and each one is asked whether it would lock on to the
        /// preview unit. The marker shows who would attack the card once it is placed.
        /// </summary>
        private void MarkTargetingUnit(Unit searcher, InGameController controller)
        {
            var searcherUnitRecord = searcher.master;
            var targetUnits = new List<Unit>().ToList();
            var rivalTeamPlayers = controller.board.GetRivalTeamPlayers();
            foreach (var player in rivalTeamPlayers)
            {
                targetUnits.AddRange(player.unitPool.units);
            }

            foreach (var target in targetUnits)
            {
                if(IsTargetingMeUnit(searcher, target, controller))
                {
                    target.unitViewInfo.MarkCardTargeting();
                }
            }
        }

        private bool IsTargetingMeUnit(Unit searcher, Unit target, InGameController controller)
        {
            if (target.unitHelth.isDead) return false;

            if (!target.unitAttack.IsLockonTarget(target, searcher, controller, true)) return false;

            return true;
        }

        /// <summary>
        /// Runs at most once per marking pass, because the flag is cleared immediately. A FRIEND
        /// target team selects the own team; any other team selects the rivals.
        /// </summary>
        public void HideTargetIconAllUnit(InGameController controller)
        {
            if(!m_onField)
            {
                return;
            }
            m_onField = false;

            var targetUnits = new List<Unit>().ToList();
            if (m_prevUnit.master.GetTargetTeam() == UnitMasterData.AttackTargetTeam.FRIEND)
            {
                var myTeamPlayers = controller.board.GetMyTeamPlayers();
                foreach (var player in myTeamPlayers)
                {
                    targetUnits.AddRange(player.unitPool.units);
                }
            }
            else
            {
                var rivalTeamPlayers = controller.board.GetRivalTeamPlayers();
                foreach (var player in rivalTeamPlayers)
                {
                    targetUnits.AddRange(player.unitPool.units);
                }
            }

            foreach (var target in targetUnits)
            {
                if (target.unitHelth.isDead)
                {
                    continue;
                }
                if (target.unitViewInfo.uiView == null)
                {
                    continue;
                }
                if (m_prevUnit.unitAttack.targetSelecter.GetPriority(target) == 0)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Both queries delegate to the lead, so they require at least one AddUnit call.
        /// </summary>
        public bool IsCannnotMovable()
        {
            return m_prevUnit.IsCannnotMovable();
        }

        public UnitBody GetBody()
        {
            return m_prevUnit.unitBody;
        }
    }

    /// <summary>
    /// Holds only a body and a movability flag for a preview that has no views. Its view and delete
    /// calls are empty.
    /// </summary>
    public class PreviewUnitsInfo : IPreviewUnits
    {
        private bool isCannnotMobable = false;
        private UnitBody unitBody;

        public PreviewUnitsInfo(Stub.MasterAccessor.UnitRecord record, F32Vector3 pos)
        {
            var type = record.GetUnitType();
            // True only when the record is immobile and is a FORT or TOWER. An immobile tower
            // gives true; an immobile unit of any other type gives false.
            isCannnotMobable = !record.IsMovable() && (type == UnitMasterData.UnitType.FORT || type == UnitMasterData.UnitType.TOWER);

            // Builds a body at the given position from the record, with default spawn arguments.
            unitBody = new UnitBody(record, pos, new UnitArgBase());
        }

        public void DeleteUnit(ObjectPoolManager pool) { }

        public void UpdateView(InGameController controller, F32Vector3 pos) { }

        public bool IsCannnotMovable()
        {
            return isCannnotMobable;
        }

        public UnitBody GetBody()
        {
            return unitBody;
        }
    }
}
