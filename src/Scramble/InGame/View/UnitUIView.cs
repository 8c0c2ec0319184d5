/*
 * Drives the overlay that floats over one unit on the UI canvas: an HP or barrier gauge, a
 * two-digit level, an optional pooled name label and a caution icon. Initialize resets state,
 * sizes the gauge from the unit's max HP, sets the level digits and picks which parts show by unit
 * type and team. After that, UpdataUI is called repeatedly to follow the unit's screen position,
 * toggle the name, push HP changes and hide the main parts on death. HP changes are animated with
 * iTween, whose completion callback clears m_isHpBarAnimating, and the death hide waits for that
 * flag. Terminate returns the name label to its pool.
 */
using UnityEngine;
using System.Collections;
using Scramble.Game.Master;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;

namespace Scramble.InGame.View
{
    [Unity.IL2CPP.CompilerServices.Il2CppSetOption(Unity.IL2CPP.CompilerServices.Option.NullChecks, false)]
    public class UnitUIView : MonoBehaviour
    {
        private Animator m_animator = null;
        protected Animator animator{ get{return m_animator; } set{m_animator = value; } }
        protected Camera m_uiCamera;
        public Camera uiCamera{ set{m_uiCamera = value; }  }
        protected Canvas m_uiCanvas;
        public Canvas uiCanvas{ set{m_uiCanvas = value; }  }

        protected UnitUINameView m_nameView;

        [SerializeField]
        private RectTransform m_uiRoot = null;
        [SerializeField]
        protected UnityEngine.UI.Image m_hpBarImage = null;
        [SerializeField]
        protected UnityEngine.UI.Image m_barrierHpGauge = null;
        [SerializeField]
        protected UnityEngine.UI.Image m_barrierHpBarImage = null;
        [SerializeField]
        private UnityEngine.UI.Image m_cautionIcon = null;

        protected enum AttackTypeKind {
            None = 0,

            Attack = 1,
            Break = 2,
        }

        [SerializeField]
        private GameObject m_hpGaugeRoot = null;

        [SerializeField]
        private GameObject m_lvRoot = null;
        /// <summary>
        /// Level root position saved by HideHpGauge before it shifts the level, and put back by
        /// ShowHpGauge.
        /// </summary>
        private Vector3 m_lvDefaultPos;

        /// <summary>
        /// Cleared only by ResetParam, so it survives HideUI and ShowHpGauge calls.
        /// </summary>
        protected bool m_hpGaugeForceHide = false;
        /// <summary>
        /// Tracks whether the gauge is shown, so Hide and Show do their work only on a real change.
        /// </summary>
        private bool m_hpGaugeShow = true;

        [SerializeField]
        protected GameObject m_hpBarObject;
        [SerializeField]
        protected UnityEngine.UI.Image m_hpBarFrame;
        [SerializeField]
        private UnityEngine.UI.Image m_Lv001;
        [SerializeField]
        private UnityEngine.UI.Image m_Lv010;
        /// <summary>
        /// Prefab position of the ones digit, captured in Awake and used whenever a tens digit is
        /// also shown.
        /// </summary>
        private Vector3 m_lv001DefaultPos;

        private enum UnitTypeKind {
            None = -1,
            HerdAttack = 0,
            HerdBreak = 1,
            SingleAttack = 2,
            SingleBreak = 3,
            RangeAttack = 4,
            RangeBreak = 5,
        };

        private UnitTypeKind m_unitType = UnitTypeKind.None;
        
        public bool isDamaged{ set{m_isDamaged = value;} }

        private float m_iconChangeTime = 0.5f;
        private float m_iconChangeCount = 0;

        [SerializeField]
        private CanvasGroup m_nameCanvasGroup = null;

        /// <summary>
        /// Compared with unit.timeCount in UpdataUI before a name shown for detail view is turned
        /// off again.
        /// </summary>
        private const int NAME_ACTIVE_TIME = 2000;

        private RectTransform m_rectTransform;
        protected RectTransform rectTransform{ get{return m_rectTransform; } set{m_rectTransform = value; } }

        private bool m_isUpdatePosition = true;
        public bool isUpdatePosition{ get{return m_isUpdatePosition; } set{m_isUpdatePosition = value; } }
        
        /// <summary>
        /// Caches the Animator and RectTransform on this object; every later animator call and
        /// position update relies on them being present.
        /// </summary>
        protected virtual void Awake()
        {
            m_animator = GetComponent<Animator>();
            m_rectTransform = GetComponent<RectTransform>();
            if (m_Lv001 != null) {
                m_lv001DefaultPos = m_Lv001.transform.localPosition;
            }
        }

        /// <summary>
        /// Last target value and max given to the active gauge; SetHP starts a tween only when one
        /// of them changes.
        /// </summary>
        private int m_prevHp = 0;
        private int m_prevHpMax = 0;
        /// <summary>
        /// True when the HP gauge rather than the barrier gauge was last in use; SetSize seeds it
        /// and SetHP updates it.
        /// </summary>
        private bool m_prevGaugeIsHp = false;

        /// <summary>
        /// Bar that the running tween writes into through OnAnimeHpBar.
        /// </summary>
        private UnityEngine.UI.Image m_currentViewBar;
        private int m_prevAttack = 0;

        private bool m_isDead = false;
        /// <summary>
        /// Set when a fill tween starts and cleared by its completion callback; UpdataUI holds back
        /// the death hide until it is false.
        /// </summary>
        private bool m_isHpBarAnimating = false;
        /// <summary>
        /// Mirrors the name visibility bool last sent to the animator, so it is only set on a
        /// change.
        /// </summary>
        private bool m_prevNameVisible = false;

        /// <summary>
        /// False from ResetParam until the end of Initialize, which makes the first SetHP rebuild
        /// the gauge even if the values match earlier ones.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// Puts a reused view back to a fresh state: flags cleared, gauge and level shown, the bar
        /// object hidden until SetSize turns it on, both fills set to full and any running fill
        /// tweens stopped.
        /// </summary>
        void ResetParam() {
            isInitialized = false;
            m_isDead = false;
            m_isDamaged = false;
            m_isHpBarAnimating = false;
            // Cleared before ShowHpGauge, since that method returns at once while force-hide is
            // set.
            m_hpGaugeForceHide = false;
            ShowHpGauge();
            if( m_lvRoot != null ) {
                m_lvRoot.SetActive( true );
            }

            if( m_hpBarObject ) {
                m_hpBarObject.SetActive( false );
            }

            if( m_hpBarImage != null ) {
                m_hpBarImage.fillAmount = 1.0f;

                iTween[] hpTweens = m_hpBarImage.gameObject.GetComponents<iTween>();
                if( hpTweens != null && hpTweens.Length >= 1 ) {
                    iTween.Stop( m_hpBarImage.gameObject );
                }
            }

            if( m_barrierHpBarImage != null ) {
                m_barrierHpBarImage.fillAmount = 1.0f;
                iTween[] barrierTweens = m_barrierHpBarImage.gameObject.GetComponents<iTween>();
                if( barrierTweens != null && barrierTweens.Length >= 1 ) {
                    iTween.Stop( m_barrierHpBarImage.gameObject );
                }
            }
        }

        private const int ANIMATOR_HASH_VISIBILITY_NAME = -1028873391; // VisibilityName
        private const int ANIMATOR_HASH_VISIBILITY_MAIN = 598151219;
        private const int ANIMATOR_HASH_ATK_NUM_COLOR = -148555768; // AtkNumColor
        private const int ANIMATOR_HASH_PLAY = 1586093754; // Play
        public virtual void Initialize(Unit owner, string name, int level, Player.ConnectionType teamType, ViewManager viewManager, UnitArgBase arg = null) {
            int groupIndex = (arg == null) ? 0 : arg.groupsIndex;
            bool isPrev = (arg == null) ? false : arg.isPrev;
            ResetParam();
            UnitMasterData.UnitType unitType = owner.unitCreateInfo.unitType;
            // Only these four types get a name label; a non-zero group index creates it inactive.
            if (unitType == UnitMasterData.UnitType.HEAL
                || unitType == UnitMasterData.UnitType.TOWER 
                || unitType == UnitMasterData.UnitType.MAGIC
                || unitType == UnitMasterData.UnitType.MAGIC_SHOT) {
                SetNameText(name, viewManager, (groupIndex != 0));
            }

            // Sizing runs before SetHP because it turns the bar object on and seeds
            // m_prevGaugeIsHp.
            SetSize(owner);

            // Rival healers and towers in group 0 show their name from the start; recording it
            // keeps UpdataUI from setting it again.
            if (owner.unitCreateInfo.IsRivalTeam() && groupIndex == 0) {
                if (unitType == UnitMasterData.UnitType.HEAL || unitType == UnitMasterData.UnitType.TOWER) {
                    m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_NAME, true);
                    m_prevNameVisible = true;
                }
            }


            // Magic types skip ANIMATOR_HASH_VISIBILITY_MAIN and gauge setup here.
            if(unitType != UnitMasterData.UnitType.MAGIC && unitType != UnitMasterData.UnitType.MAGIC_SHOT){
                m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_MAIN, true);
                SetHP(owner, viewManager);
            }
            if (m_Lv001 != null) {
                SetLevel(level, viewManager);
            }

            // Healers on the player team hide both level and gauge; on the rival team only the
            // gauge is hidden and the level stays.
            if ( unitType == UnitMasterData.UnitType.HEAL ) {
                if (owner.unitCreateInfo.IsPlayerTeam()) {
                    HideUI();
                }
                else{
                    HideHpGauge();
                }
            }

            m_prevPosition = Vector3.zero;
            // Set last so the SetHP call above took the not-initialized path.
            isInitialized = true;
        }

        /// <summary>
        /// Until the next Initialize clears m_hpGaugeForceHide, ShowHpGauge does nothing.
        /// </summary>
        public void DisableUI() {
            m_hpGaugeForceHide = true;
            HideUI();
        }

        /// <summary>
        /// Does not set force-hide, so a later ShowHpGauge can bring the gauge back and reactivate
        /// the level.
        /// </summary>
        public void HideUI() {
            if(m_lvRoot != null) {
                m_lvRoot.SetActive( false );
            }

            HideHpGauge();
        }

        /// <summary>
        /// The early return stops a second call from overwriting the saved level position with the
        /// shifted one. When the gauge root exists, the level root moves to a fixed offset and its
        /// old position is kept for ShowHpGauge.
        /// </summary>
        private void HideHpGauge() {
            if(m_hpGaugeShow == false) {
                return;
            }

            m_hpGaugeShow = false;
            if(m_hpGaugeRoot != null) {
                m_hpGaugeRoot.SetActive( false );
                if(m_lvRoot != null) {
                    m_lvDefaultPos = m_lvRoot.transform.localPosition;
                    m_lvRoot.transform.localPosition = new Vector3( 10, 0, 0 );
                }
            }
        }

        /// <summary>
        /// If m_hpGaugeRoot is null the shown flag stays false and nothing changes.
        /// </summary>
        public void ShowHpGauge() {
            if(m_hpGaugeShow == true || m_hpGaugeForceHide == true) {
                return;
            }

            if(m_hpGaugeRoot != null) {
                m_hpGaugeShow = true;
                m_hpGaugeRoot.SetActive( true );
                if(m_lvRoot != null) {
                    m_lvRoot.SetActive( true );
                    m_lvRoot.transform.localPosition = m_lvDefaultPos;
                }
            }
        }

        /// <summary>
        /// Undoes the death hide from UpdataUI; clearing m_isDead lets a later death hide the view
        /// again.
        /// </summary>
        public void Respawn() {
            m_isDead = false;
            m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_MAIN, true);
        }

        public virtual void UpdataUI(Model.Unit unit, InGameController controller) {
            if (m_nameView != null) {
                // The name turns on as soon as detail is shown, but turns off only once detail is
                // off and timeCount has reached NAME_ACTIVE_TIME.
                if (unit.showingDetail == true && m_prevNameVisible == false) {
                    m_prevNameVisible = true;
                    m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_NAME, true);
                }
                else if (unit.showingDetail == false && unit.timeCount >= NAME_ACTIVE_TIME && m_prevNameVisible == true) {
                    m_prevNameVisible = false;
                    m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_NAME, false);
                }
            }

            // Clearing isUpdatePosition lets a caller hold the overlay where it is.
            if(m_isUpdatePosition == true) {
                Vector3 uiPos = unit.GetUIPosition();
                UpDatePosition(uiPos, controller.viewManager);
            }

            // The label is not under this view, so its alpha is copied from the name canvas group
            // on each call.
            if (m_nameCanvasGroup != null && m_nameView != null) {
                m_nameView.SetAlpha(m_nameCanvasGroup.alpha);
            }

            SetHP(unit, controller.viewManager);
            // Death waits until the HP tween has finished so the bar visibly drains first;
            // m_isDead makes the hide run once until Respawn or the next Initialize.
            if (unit.unitHelth.isDead && !m_isHpBarAnimating) {
                if (m_isDead) {
                    return;
                }
                m_isDead = true;
                m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_MAIN, false);
                if (m_nameView != null) {
                    m_animator.SetBool(ANIMATOR_HASH_VISIBILITY_NAME, false);

                }
            }
        }

        public void UpdatePosition(Unit unit, InGameController controller) {
            Vector3 uiPos = unit.GetUIPosition();
            UpDatePosition(uiPos, controller.viewManager);
        }

        private Vector3 m_prevPosition = Vector3.zero;
        /// <summary>
        /// Projects the world position to the screen with the field camera, then maps that screen
        /// point into the UI canvas rect as seen by the unit UI camera, giving a canvas-local
        /// position. The name label gets the same position because it sits outside this view.
        /// </summary>
        public virtual void UpDatePosition(Vector3 targetPos, ViewManager viewManager) {
            m_prevPosition = targetPos;
            Vector2 pos = Vector2.zero;
            RectTransform rectTransform = viewManager.uiCanvasRectTransform;
            Vector2 viewPortPos = RectTransformUtility.WorldToScreenPoint(viewManager.cameraField, targetPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, viewPortPos, viewManager.cameraUnitUI, out pos);
            m_rectTransform.localPosition = pos;
            if (m_nameView != null) {
                m_nameView.SetPosition(pos);
            }
        }

        /// <summary>
        /// Takes a name label from the view manager; Terminate hands it back. With isPrev it starts
        /// inactive until ShowNameText.
        /// </summary>
        public void SetNameText(string name, ViewManager viewManager, bool isPrev) {

            m_nameView = viewManager.CreateUnitNameView().GetComponent<UnitUINameView>();
            m_nameView.SetName(name);
            if (isPrev == true) {
                m_nameView.gameObject.SetActive(false);
            }
        }

        public void ShowNameText() {
            if ( m_nameView != null ) {
                m_nameView.gameObject.SetActive( true );
            }
        }

        private bool m_isDamaged = false;
        /// <summary>
        /// Shows the barrier gauge while the barrier holds and the HP gauge after it breaks,
        /// snapping the bar on a mode switch and tweening it on value changes.
        /// </summary>
        public virtual void SetHP(Unit owner, ViewManager viewManager) {
            bool usingBarrier = !owner.unitHelth.brokeBarrier;
            int currentHp = owner.unitHelth.hp;
            int currentBarrier = owner.unitHelth.barrierHp;
            int maxHp = owner.unitHelth.GetMaxHpWithBuff(owner);
            int maxBarrier = owner.unitHelth.GetMaxBarrierHpWithBuff(owner);

            int targetHp = 0;
            int targetMaxHp = 0;
            UnityEngine.UI.Image currentGaugeBar = null;
            // m_prevGaugeIsHp is the last mode, so isChangeUI is true when the mode flips, barrier
            // to HP or back, or on the first call.
            bool isChangeUI = usingBarrier == m_prevGaugeIsHp || !isInitialized;
            // When the barrier has just broken but its bar still shows some fill, the barrier bar
            // stays in use and is not rebuilt, so it keeps draining; once its fill is 0 a later
            // call switches to the HP bar.
            if (!usingBarrier && !m_prevGaugeIsHp && m_barrierHpBarImage != null && m_barrierHpBarImage.fillAmount > 0f) {
                usingBarrier = true;
                isChangeUI = false; ;
            }

            if ( usingBarrier ) {
                // On a switch the previous values are set to the current ones and the fill is
                // snapped, so after the first call no tween runs for the switch itself.
                if (isChangeUI) {
                    m_prevHp = currentBarrier;
                    m_prevHpMax = maxBarrier;
                    if( m_hpBarImage != null ) {
                        m_hpBarImage.gameObject.SetActive( false );
                    }

                    if( m_barrierHpGauge != null ) {
                        m_barrierHpGauge.gameObject.SetActive( true );
                    }

                    if( m_barrierHpBarImage != null ) {
                        m_barrierHpBarImage.gameObject.SetActive( true );
                        m_barrierHpBarImage.fillAmount = (float)currentBarrier / (float)maxBarrier;
                    }
                }

                targetHp = currentBarrier;
                targetMaxHp = maxBarrier;

                currentGaugeBar = m_barrierHpBarImage;
            } else {
                if (isChangeUI) {
                    m_prevHp = currentHp;
                    m_prevHpMax = maxHp;
                    if( m_hpBarImage != null ) {
                        m_hpBarImage.gameObject.SetActive( true );
                        m_hpBarImage.fillAmount = (float)currentHp / (float)maxHp;
                    }
                    
                    if( m_barrierHpGauge != null ) {
                        m_barrierHpGauge.gameObject.SetActive( false );
                    }

                    if( m_barrierHpBarImage != null ) {
                        m_barrierHpBarImage.gameObject.SetActive( false );
                    }
                }

                targetHp = currentHp;
                targetMaxHp = maxHp;
                currentGaugeBar = m_hpBarImage;
            }

            // The tween starts only when target or max differs from the last call, or on the first
            // call.
            if (m_prevHp != targetHp
                || m_prevHpMax != targetMaxHp
                || !isInitialized) {
                if (currentGaugeBar != null) {
                    //死んで半透明の見た目のときにUIが消えるな
                    if (owner.unitHelth.isDead == false || m_hpGaugeShow == true) {
                        // Example: 300 of 1200 gives 0.25; the float casts keep integer division
                        // from turning it into 0.
                        float toValue = (float)targetHp / (float)targetMaxHp;

                        iTween[] gaugeTweens = currentGaugeBar.gameObject.GetComponents<iTween>();
                        // A running tween or a bar already at the target ends the call here,
                        // skipping the bookkeeping below, so m_prevHp, m_prevHpMax and
                        // m_prevGaugeIsHp keep their old values and the next call compares again.
                        if( ( gaugeTweens != null && gaugeTweens.Length >= 1 ) || currentGaugeBar.fillAmount == toValue ) {
                            return;
                        }

                        //GaugeAnimeに依存する
                        iTween.ValueTo( currentGaugeBar.gameObject, new Hashtable() {
                            { "from", currentGaugeBar.fillAmount },
                            { "to", toValue },
                            { "time",0.2f },
                            { "easeType",iTween.EaseType.easeOutCubic },
                            { "onupdate", "OnAnimeHpBar" },
                            { "onupdatetarget", gameObject },
                            { "oncomplete", "OnAnimeHpBarComplete" },
                            { "oncompletetarget", gameObject }
                        } );
                        // iTween calls OnAnimeHpBar on each step and OnAnimeHpBarComplete at the
                        // end, by name on this game object; these fields are what they use.
                        m_isHpBarAnimating = true;
                        m_currentViewBar = currentGaugeBar;
                    }
                }
            }
            m_prevHp = targetHp;
            m_prevHpMax = targetMaxHp;

            // Stored so the next call can detect a mode switch.
            m_prevGaugeIsHp = !usingBarrier;
        }

        /// <summary>
        /// Writes each tweened value into the bar chosen when the tween started.
        /// </summary>
        void OnAnimeHpBar(float value) {
            m_currentViewBar.fillAmount = value;
        }

        void OnAnimeHpBarComplete() {
            m_isHpBarAnimating = false;
        }

        /// <summary>
        /// Widens the gauge with the unit's max HP from its master data at its rarity, using limits
        /// from ConstantMasterData; a resurrected unit is sized from a tenth of that HP. Example
        /// with min value 1000, max value 9000, min size 100, max size 200: HP 5000 gives range
        /// 4000, rate 4000/9000 ≈ 0.444 and width 100 + 0.444 × 100 ≈ 144. HP below the extra
        /// minimum value takes the extra minimum size instead.
        /// </summary>
        private void SetSize(Unit owner) {
            // Runs whether or not a frame is set, so m_hpBarObject must be assigned; it undoes the
            // hide from ResetParam.
            m_hpBarObject.SetActive(true);
            if(m_hpBarFrame) {
                float hpGaugeMaxSize = ConstantMasterData.GetFloat( "hp_gauge_max_size" );
                float hpGaugeMinSize = ConstantMasterData.GetFloat( "hp_gauge_min_size" );
                float hpGaugeMinValue = ConstantMasterData.GetFloat( "hp_gauge_min_value" );
                float hpGaugeMaxValue = ConstantMasterData.GetFloat( "hp_gauge_max_value" );
                float hpGaugeExtMinValue = ConstantMasterData.GetFloat( "hp_gauge_extra_min_value" );
                float hpGaugeExtarMinSize = ConstantMasterData.GetFloat( "hp_gauge_extra_min_size" );

                float currentHp = owner.master.GetTournamentMaxHp( owner.rarity );
                if( owner.unitHelth.isResurrect ) {
                    currentHp /= 10.0f;
                }

                float currentSize = 1.0f;
                if(currentHp < hpGaugeExtMinValue ) {
                    currentSize = hpGaugeExtarMinSize;
                } else {
                    float currentRange = currentHp - hpGaugeMinValue;
                    // Clamping at 1 keeps HP at or below the min value from giving a zero or
                    // negative rate.
                    if(currentRange< 1.0f) {
                        currentRange = 1.0f;
                    }

                    float rate = currentRange / hpGaugeMaxValue;
                    float range = hpGaugeMaxSize - hpGaugeMinSize;

                    currentSize = hpGaugeMinSize + rate * range;
                }

                var hpBasePos = m_hpBarFrame.rectTransform.sizeDelta;
                hpBasePos.x = currentSize;
                m_hpBarFrame.rectTransform.sizeDelta = hpBasePos;

                var hpGaugePos = m_hpBarImage.rectTransform.sizeDelta;
                float gaugeSize = currentSize - 14; // サイズに残量が反映されないので、応急処置で無理やり合わせる
                // For a width of 144 the fill is 130; the floor of 1 keeps a small frame from
                // getting a zero or negative fill width.
                if( gaugeSize < 1.0f ) {
                    gaugeSize = 1.0f;
                }
                hpGaugePos.x = gaugeSize;
                m_hpBarImage.rectTransform.sizeDelta = hpGaugePos;

                // Barrier frame and fill copy the HP frame and fill sizes so both gauges line up.
                if( m_barrierHpGauge != null ) {
                    m_barrierHpGauge.rectTransform.sizeDelta = hpBasePos;
                }

                if( m_barrierHpBarImage != null ) {
                    m_barrierHpBarImage.rectTransform.sizeDelta = hpGaugePos;
                }

                // The root shifts left by a fifth of the width, so 144 gives x = -28.8.
                if(m_uiRoot) {
                    var localPos = m_uiRoot.localPosition;
                    localPos.x = -(currentSize / 5.0f);
                    m_uiRoot.localPosition = localPos;
                }
            }

            // Seeds the mode to match the unit's barrier state, so the first SetHP does not take
            // the just-broken barrier path; its setup comes from the not-initialized path instead.
            m_prevGaugeIsHp = owner.unitHelth.brokeBarrier;
        }

        /// <summary>
        /// Shows the level as two sprite digits from the view manager, and levels of 100 or more
        /// show as 99. Example: 47 gives tens 4 and ones 7, while 5 hides the tens digit and moves
        /// the ones digit to x = -13.
        /// </summary>
        private void SetLevel(int level, ViewManager viewManager) {
            if (level >= 100) {
                level = 99;
            }
            int lvDec = level / 10;

            if (lvDec == 0) {
                m_Lv010.gameObject.SetActive(false);
            }
            else {
                m_Lv010.gameObject.SetActive(true);
                m_Lv010.sprite = viewManager.GetUnitHpNumFont(lvDec);
            }
            level -= lvDec * 10;
            if(lvDec == 0) {
                m_Lv001.transform.localPosition = new Vector3(-13, 0, 0);
            }
            else {
                m_Lv001.transform.localPosition = m_lv001DefaultPos;
            }
            m_Lv001.sprite = viewManager.GetUnitHpNumFont(level);
        }

        /// <summary>
        /// Hides both digits; m_lvRoot keeps its state.
        /// </summary>
        protected void InvisibleLevel() {
            m_Lv001.gameObject.SetActive( false );
            m_Lv010.gameObject.SetActive( false );
        }

        /// <summary>
        /// Returns the label to the pool and drops the reference, so a repeated call does nothing.
        /// </summary>
        public void Terminate(Scramble.Lib.Util.ObjectPoolManager poolMan) {
            if (m_nameView != null) {
                poolMan.DestroyObject(m_nameView.gameObject);
                m_nameView = null;
            }
        }

        /// <summary>
        /// Only toggles the icon when one is assigned; HideCaution works the same way.
        /// </summary>
        public void ShowCaution() {
            if(m_cautionIcon) {
                m_cautionIcon.gameObject.SetActive( true );
            }
        }

        public void HideCaution() {
            if(m_cautionIcon) {
                m_cautionIcon.gameObject.SetActive( false );
            }
        }
    }
}
