/*
 * Turns a debug panel into live game settings by polling its controls every frame instead of
 * listening for change events. Update first copies each toggle and the speed slider into the
 * shared InGameDebug instance. It then runs the Poling methods: each compares its toggle with a
 * cached last-applied state and acts only on a difference. Those methods hide or show parts of the
 * scene through the controller's viewManager and board, either by switching MeshRenderer or
 * particle emission flags down a hierarchy or by activating whole objects. The numbered buttons
 * damage a home camp and then close the menu and resume the board.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Scramble.InGame.Model;
using Scramble.InGame.Controller;
using Scramble.Game.Master;
using PRIVAVO;

namespace Scramble.InGame {
    /// <summary>
    /// Debug：デバッグメニュー画面に関する処理
    /// </summary>
	public class DeviceDebugMenuView : MonoBehaviour {

        /// <summary>
        /// Supplies viewManager and board to the show/hide methods, the camp damage and
        /// ResumeBoardUpdate; it is only assigned in the Inspector, so each of those methods needs
        /// it set.
        /// </summary>
        [SerializeField]
        private InGameController m_controller;

        [SerializeField]
        private Toggle m_unlimitedUSToggle;
        [SerializeField]
        private Toggle m_unlimitedManaToggle;
        [SerializeField]
        private Toggle m_disableWaveToggle;
        [SerializeField]
        private Toggle m_disableCutinToggle;
        [SerializeField]
        private Toggle m_unitMutekiToggle;
        [SerializeField]
        private Toggle m_fpsToggle;
        [SerializeField]
        private Toggle m_stageToggle;
        [SerializeField]
        private Toggle m_unitToggle;
        [SerializeField]
        private Toggle m_topCanvasToggle;
        [SerializeField]
        private Toggle m_hudCanvasToggle;
        [SerializeField]
        private Toggle m_persCanvasToggle;

        [SerializeField]
        private Slider m_gameSpeedSlider;

        [SerializeField]
        private Button m_backButton;

        [SerializeField]
        private Toggle m_visibleBuffToggle;

        [SerializeField]
        private Toggle m_visibleStageToggle;

        [SerializeField]
        private Toggle m_visibleFortToggle;
        [SerializeField]
        private Toggle m_visibleCampToggle;

        [SerializeField]
        private Toggle m_visibleEffectToggle;

        [SerializeField]
        private Toggle m_visibleLordToggle;

        [SerializeField]
        private Toggle m_enableUpdateToggle;

        [SerializeField]
        private Toggle m_enableUpdateTimerToggle;

        [SerializeField]
        private Toggle m_enableDamageLogToggle;

        /// <summary>
        /// Last state applied to the FPS display; it starts false, so if the FPS toggle is already
        /// on, the first Update sees a difference and calls ShowFPS.
        /// </summary>
        private bool m_lastFpsShow;

        /// <summary>
        /// These caches start true for parts drawn by default and false for the FPS counter and
        /// canvases; a toggle whose initial isOn differs from its cache is applied on the very
        /// first frame, e.g. a stage toggle left off in the scene hides the stage at once.
        /// </summary>
        private bool m_lastStageShow = true;
        private bool m_lastUnitShow = true;
        private bool m_lastTopCanvasShow;
        private bool m_lastPersCanvasShow;
        private bool m_lastHudCanvasShow;
        private bool m_lastCampShow = true;
        private bool m_lastFortShow = true;
        private bool m_lastEffectShow = true;
        private bool m_lastLordShow = true;

        void Start() {

        }

        /// <summary>
        /// Runs every frame while this component is active, so any other write to these InGameDebug
        /// properties is replaced again on the next frame for as long as the menu is up.
        /// </summary>
        void Update() {
            // パラメーター更新
            InGameDebug.Instance.unlimitedMana = m_unlimitedManaToggle.isOn;
            InGameDebug.Instance.disableWave = m_disableWaveToggle.isOn;
            // One toggle drives three heal flags, so camp, fort and servant healing always change
            // together from this menu.
            InGameDebug.Instance.healCamp = m_unitMutekiToggle.isOn;
            InGameDebug.Instance.healFort = m_unitMutekiToggle.isOn;
            InGameDebug.Instance.healServant = m_unitMutekiToggle.isOn;
            // The slider value is halved: a slider at 2 gives a board speed of 1.0, and a slider
            // at 1 gives 0.5.
            InGameDebug.Instance.boardGameSpeed = m_gameSpeedSlider.value * 0.5f;
            InGameDebug.Instance.visibleBuff = m_visibleBuffToggle.isOn;
            InGameDebug.Instance.isVisibleStage = m_visibleStageToggle.isOn;
            InGameDebug.Instance.isVisibleFort = m_visibleFortToggle.isOn;
            InGameDebug.Instance.isVisibleCamp = m_visibleCampToggle.isOn;
            InGameDebug.Instance.isVisibleEffect = m_visibleEffectToggle.isOn;
            InGameDebug.Instance.enableDamageLog = m_enableDamageLogToggle.isOn;
            InGameDebug.Instance.enableUpdate = m_enableUpdateToggle.isOn;
            // unlimitedTime is fed from m_enableUpdateTimerToggle, which is the only control that
            // writes it here.
            InGameDebug.Instance.unlimitedTime = m_enableUpdateTimerToggle.isOn;

            // Each of these ten calls works only when its toggle changed since the last applied
            // state, so on a steady frame they cost just a comparison each.
            this.PolingChangeFPS();
            this.PolingChangeStage();
            this.PolingChangeUnit();
            this.PolingChangeFort();
            this.PolingChangeCamp();
            this.PolingChangeEffect();
            this.PolingChangeLord();
            this.PolingChangeTopCanvas();
            this.PolingChangeHudCanvas();
            this.PolingChangePersCanvas();
        }

        /// <summary>
        /// Hides the menu before restarting board updates; each numbered button that does anything
        /// ends here, so its damage is applied before the board resumes.
        /// </summary>
        public void DoBack() {
            m_controller.viewManager.HideDeviceDebugMenu();
            m_controller.ResumeBoardUpdate();
        }

        public void DoButton1() {
            ForceWin();
            DoBack();
        }
        public void DoButton2() {
            ForceLose();
            DoBack();
        }
        /// <summary>
        /// Damages the enemy camp and then the player camp in that order before closing; how the
        /// match treats both camps taking damage in one frame is left to AddDamage.
        /// </summary>
        public void DoButton3() {
            this.ForceWin();
            this.ForceLose();
            DoBack();
        }

        public void DoButton4() {
        }

        private void ForceWin() {
            // Looks up only enemy-team CAMP units in the HomeCenter lane; an empty list leaves the
            // match untouched, and when several match only units[0] is hit.
            List<Unit> units = m_controller.board.GetUnits(Model.Board.Side.ENEMY_TEAM, UnitMasterData.UnitType.CAMP, Model.BoardLane.LaneType.HomeCenter);
            if (units.Count > 0) {
                // The DamageData gets 99999 as its first argument and zeros or nulls for the rest;
                // the unit is passed to its own AddDamage together with the controller.
                DamageData d = new DamageData(99999, 0, null, 0, null);
                units[0].unitHelth.AddDamage(units[0], m_controller, d);
            }
        }
        private void ForceLose() {
            // Mirrors ForceWin but targets the player team's camp.
            List<Unit> units = m_controller.board.GetUnits(Model.Board.Side.PLAYER_TEAM, UnitMasterData.UnitType.CAMP, Model.BoardLane.LaneType.HomeCenter);
            if (units.Count > 0) {
                DamageData d = new DamageData(99999, 0, null, 0, null);
                units[0].unitHelth.AddDamage(units[0], m_controller, d);
            }
        }

        #region 表示切り替え処理

        /// <summary>
        /// FPSの表示を切り替える
        /// </summary>
        private void PolingChangeFPS() {
            // Both sides are bools, so a difference means the toggle now equals the opposite of
            // m_lastFpsShow; branching on the old state therefore applies the new one.
            if (m_lastFpsShow != m_fpsToggle.isOn) {
                if (m_lastFpsShow) {
                    // Finds the object named Root on each change; if no object has that name, this
                    // throws a NullReferenceException before the cache updates, so the remaining
                    // poll calls in that Update are skipped and the attempt repeats next frame.
                    GameObject.Find("Root").GetComponent<Main>().HideFPS();
                }
                else {
                    GameObject.Find("Root").GetComponent<Main>().ShowFPS();
                }
                m_lastFpsShow = m_fpsToggle.isOn;
            }
        }

        /// <summary>
        /// 背景表示を切り替える
        /// </summary>
        private void PolingChangeStage() {
            if (m_lastStageShow != m_visibleStageToggle.isOn) {
                if (m_lastStageShow) {
                    // ChangeVisible only switches MeshRenderer.enabled, so the stage objects stay
                    // active and their components keep running while hidden.
                    this.ChangeVisible(m_controller.viewManager.stageObject, false);
                }
                else {
                    this.ChangeVisible(m_controller.viewManager.stageObject, true);
                }
                m_lastStageShow = m_visibleStageToggle.isOn;
            }

        }

        /// <summary>
        /// ユニットの表示を切り替える
        /// </summary>
        private void PolingChangeUnit() {
            if (m_lastUnitShow != m_unitToggle.isOn) {
                if (m_lastUnitShow) {
                    // Unlike the stage, units are hidden by deactivating unitRoot, which also
                    // stops Update on every component beneath it.
                    m_controller.viewManager.unitRoot.SetActive(false);
                }
                else {
                    m_controller.viewManager.unitRoot.SetActive(true);
                }
                m_lastUnitShow = m_unitToggle.isOn;
            }
        }

        /// <summary>
        /// 柵の表示を切り替える
        /// </summary>
        private void PolingChangeFort() {
            if (m_lastFortShow != m_visibleFortToggle.isOn) {
                // Only units returned by GetAllUnits at the moment the toggle changes are touched
                // here.
                List<Model.Unit> list = m_controller.board.GetAllUnits();
                if (m_lastFortShow) {
                    foreach (Model.Unit unit in list) {
                        if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT) {
                            // unit.unitViewInfo.view must be non-null for each FORT unit in the
                            // list; otherwise the loop throws, m_lastFortShow keeps its old value
                            // and the change is retried next frame.
                            this.ChangeVisible(unit.unitViewInfo.view.gameObject, false);
                        }
                    }
                }
                else {
                    foreach (Model.Unit unit in list) {
                        if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.FORT) {
                            this.ChangeVisible(unit.unitViewInfo.view.gameObject, true);
                        }
                    }
                }
                m_lastFortShow = m_visibleFortToggle.isOn;
            }
        }
        /// <summary>
        /// 拠点の表示を切り替える
        /// </summary>
        private void PolingChangeCamp() {
            if (m_lastCampShow != m_visibleCampToggle.isOn) {
                // Same scan as PolingChangeFort but filtered on CAMP, so camps created after a
                // change are outside this loop.
                List<Model.Unit> list = m_controller.board.GetAllUnits();
                if (m_lastCampShow) {
                    foreach (Model.Unit unit in list) {
                        if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP) {
                            this.ChangeVisible(unit.unitViewInfo.view.gameObject, false);
                        }
                    }
                }
                else {
                    foreach (Model.Unit unit in list) {
                        if (unit.unitCreateInfo.unitType == UnitMasterData.UnitType.CAMP) {
                            this.ChangeVisible(unit.unitViewInfo.view.gameObject, true);
                        }
                    }
                }
                m_lastCampShow = m_visibleCampToggle.isOn;
            }
        }

        /// <summary>
        /// エフェクトの表示を切り替える
        /// </summary>
        private void PolingChangeEffect() {
            if (m_lastEffectShow != m_visibleEffectToggle.isOn) {
                if (m_lastEffectShow) {
                    // Walks the same unitRoot as the unit toggle and switches emission on each
                    // ParticleSystem found; particles already alive keep playing until they
                    // expire.
                    this.ChangeVisibleParticle(m_controller.viewManager.unitRoot, false);
                }
                else {
                    this.ChangeVisibleParticle(m_controller.viewManager.unitRoot,true);
                }
                m_lastEffectShow =  m_visibleEffectToggle.isOn;
            }
        }
        /// <summary>
        /// トップCanvasの表示を切り替える
        /// </summary>
        private void PolingChangeTopCanvas() {
            if (m_lastTopCanvasShow != m_topCanvasToggle.isOn) {
                if (m_lastTopCanvasShow) {
                    // Canvas switching is delegated to viewManager's Show/Hide pairs; the cache
                    // only keeps them from being called every frame.
                    m_controller.viewManager.HideTopCanvas();
                }
                else {
                    m_controller.viewManager.ShowTopCanvas();
                }
                m_lastTopCanvasShow = m_topCanvasToggle.isOn;
            }
        }
        /// <summary>
        /// UICanvasの表示を切り替える
        /// </summary>
        private void PolingChangeHudCanvas() {
            if (m_lastHudCanvasShow != m_hudCanvasToggle.isOn) {
                if (m_lastHudCanvasShow) {
                    m_controller.viewManager.HideHudCanvas();
                }
                else {
                    m_controller.viewManager.ShowHudCanvas();
                }
                m_lastHudCanvasShow = m_hudCanvasToggle.isOn;
            }
        }
        /// <summary>
        /// PersCanvasの表示を切り替える
        /// </summary>
        private void PolingChangePersCanvas() {
            if (m_lastPersCanvasShow != m_persCanvasToggle.isOn) {
                if (m_lastPersCanvasShow) {
                    m_controller.viewManager.HidePersCanvas();
                }
                else {
                    m_controller.viewManager.ShowPersCanvas();
                }
                m_lastPersCanvasShow = m_persCanvasToggle.isOn;
            }
        }


        /// <summary>
        /// 領主の表示を切り替える
        /// </summary>
        private void PolingChangeLord() {
            if (m_lastLordShow != m_visibleLordToggle.isOn) {
                if (m_lastLordShow) {
                    // Both character roots are switched together, with no separate control per
                    // side.
                    m_controller.viewManager.root1PCharaPos.gameObject.SetActive(false);
                    m_controller.viewManager.root2PCharaPos.gameObject.SetActive(false);
                }
                else {
                    m_controller.viewManager.root1PCharaPos.gameObject.SetActive(true);
                    m_controller.viewManager.root2PCharaPos.gameObject.SetActive(true);
                }
                m_lastLordShow = m_visibleLordToggle.isOn;
            }
        }

        /// <summary>
        /// 表示切替関数
        /// </summary>
        private void ChangeVisible(GameObject obj, bool flag) {
            // Recursion covers the whole hierarchy below obj, inactive children included; only
            // MeshRenderer is switched, so SkinnedMeshRenderer or sprite renderers under obj stay
            // visible.
            MeshRenderer m = obj.GetComponent<MeshRenderer>();
            if (m != null) {
                m.enabled = flag;
            }
            foreach(Transform child in obj.transform) {
                this.ChangeVisible(child.gameObject, flag);
            }
        }
        private void ChangeVisibleParticle(GameObject obj, bool flag) {
            ParticleSystem m = obj.GetComponent<ParticleSystem>();
            if (m != null) {
                // Turning emission off stops new particles only; it neither clears nor pauses the
                // system.
                m.enableEmission = flag;
            }
            foreach (Transform child in obj.transform) {
                this.ChangeVisibleParticle(child.gameObject, flag);
            }
        }
        #endregion
    }
}
