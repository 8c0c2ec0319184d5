/*
 * Holds the in-game debug switches in one lazily created shared instance, so any code can read or
 * set them through InGameDebug.Instance without a scene reference. Each setting is a private field
 * behind a plain get/set property with no checks or side effects, and a value stays until
 * something assigns it again. DeviceDebugMenuView rewrites many of them every frame from its
 * toggles and slider, so while that menu runs, its controls decide those values.
 */
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;
using Scramble.Game.Master;

namespace Scramble.InGame {

    /// <summary>
    /// Debug
    /// </summary>
    public class InGameDebug {

        /// <summary>
        /// Created on first access to Instance and never replaced; being static, it outlives any
        /// scene object that reads it.
        /// </summary>
        private static InGameDebug m_instance;

        /// <summary>
        /// オブジェクトのインスタンスを取得する
        /// </summary>
        /// <value>The instance.</value>
        public static InGameDebug Instance {
            // The null check and assignment take no lock, so they assume all access comes from one
            // thread such as Unity's main thread.
            get {
                if (m_instance == null) {
                    m_instance = new InGameDebug();
                }
                return m_instance;
            }
        }

        private bool m_unlimitedMana = false;
        public bool unlimitedMana {
            get { return m_unlimitedMana; }
            set { m_unlimitedMana = value; }
        }

        private bool m_unlimitedTime = false;
        public bool unlimitedTime {
            get { return m_unlimitedTime; }
            set { m_unlimitedTime = value; }
        }

        /// <summary>
        /// Defaults to true, unlike most flags here, so updates run until something turns this off;
        /// the debug menu writes its toggle into it each frame.
        /// </summary>
        private bool m_enableUpdate = true;
        public bool enableUpdate {
            get { return m_enableUpdate; }
            set { m_enableUpdate = value; }
        }

        private bool m_showAttackRangeFriendFortCamp = false;
        public bool showAttackRangeFriendFortCamp {
            get { return m_showAttackRangeFriendFortCamp; }
            set { m_showAttackRangeFriendFortCamp = value; }
        }

        private bool m_showAttackRangeFriend = false;
        public bool showAttackRangeFriend {
            get { return m_showAttackRangeFriend; }
            set { m_showAttackRangeFriend = value; }
        }

        private bool m_showAttackRangeEnemyFortCamp = false;
        public bool showAttackRangeEnemyFortCamp {
            get { return m_showAttackRangeEnemyFortCamp; }
            set { m_showAttackRangeEnemyFortCamp = value; }
        }

        private bool m_showAttackRangeEnemy = false;
        public bool showAttackRangeEnemy {
            get { return m_showAttackRangeEnemy; }
            set { m_showAttackRangeEnemy = value; }
        }

        private bool m_showDamageRangeFriendFortCamp = false;
        public bool showDamageRangeFriendFortCamp {
            get { return m_showDamageRangeFriendFortCamp; }
            set { m_showDamageRangeFriendFortCamp = value; }
        }

        private bool m_showDamageRangeFriend = false;
        public bool showDamageRangeFriend {
            get { return m_showDamageRangeFriend; }
            set { m_showDamageRangeFriend = value; }
        }

        private bool m_showDamageRangeEnemyFortCamp = false;
        public bool showDamageRangeEnemyFortCamp {
            get { return m_showDamageRangeEnemyFortCamp; }
            set { m_showDamageRangeEnemyFortCamp = value; }
        }

        private bool m_showDamageRangeEnemy = false;
        public bool showDamageRangeEnemy {
            get { return m_showDamageRangeEnemy; }
            set { m_showDamageRangeEnemy = value; }
        }

        /// <summary>
        /// Starts at 1.0; the debug menu replaces it with half its slider value, so this default
        /// holds only until that menu's Update runs.
        /// </summary>
        private float m_boardGameSpeed = 1.0f;
        public float boardGameSpeed {
            get { return m_boardGameSpeed; }
            set { m_boardGameSpeed = value; }
        }

        /// <summary>
        /// The three heal flags are independent here, even though the debug menu always gives them
        /// the same value.
        /// </summary>
        private bool m_healServant = false;
        public bool healServant {
            get { return m_healServant; }
            set { m_healServant = value; }
        }

        private bool m_healFort = false;
        public bool healFort {
            get { return m_healFort; }
            set { m_healFort = value; }
        }

        private bool m_healCamp = false;
        public bool healCamp {
            get { return m_healCamp; }
            set { m_healCamp = value; }
        }

        /// <summary>
        /// An int with no initializer, so it starts at 0.
        /// </summary>
        private int m_forceStopBoardTime;

        public int forceStopBoardTime {
            get { return m_forceStopBoardTime; }
            set { m_forceStopBoardTime = value; }
        }

        private bool m_showCollisionRange = false;
        public bool showCollisionRange {
            get { return m_showCollisionRange; }
            set { m_showCollisionRange = value; }
        }

        // リザベーションキューへの登録が可能な時間
        private FFloat32 m_ReserVationableDiff = new FFloat32(0.5f);
        /// <summary>
        /// Stored in the FFloat32 fixed-point type, built from 0.5f; the setter replaces the value
        /// with no conversion or range check.
        /// </summary>
        public FFloat32 reserVationableDiff {
            get { return m_ReserVationableDiff; }
            set { m_ReserVationableDiff = value; }
        }

        private bool m_bgmMute = false;
        public bool bgmMute {
            get { return m_bgmMute; }
            set { m_bgmMute = value; }
        }

        private bool m_disableWave = false;
        public bool disableWave {
            get { return m_disableWave; }
            set { m_disableWave = value; }
        }

        /// <summary>
        /// These visibility flags default to false except isVisibleEffect, while the menu's
        /// last-shown caches start true; the two agree only once the menu's Update has copied its
        /// toggles in.
        /// </summary>
        private bool m_visibleBuff;
        public bool visibleBuff {
            get { return m_visibleBuff; }
            set { m_visibleBuff = value; }
        }
        private bool m_isVisibleStage;
        public bool isVisibleStage {
            get { return m_isVisibleStage; }
            set { m_isVisibleStage = value; }
        }
        private bool m_isVisibleFort;
        public bool isVisibleFort {
            get { return m_isVisibleFort; }
            set { m_isVisibleFort = value; }
        }
        private bool m_isVisibleCamp;
        public bool isVisibleCamp {
            get { return m_isVisibleCamp; }
            set { m_isVisibleCamp = value; }
        }
        private bool m_isVisibleEffect = true;
        public bool isVisibleEffect {
            get { return m_isVisibleEffect; }
            set { m_isVisibleEffect = value; }
        }

        /// <summary>
        /// Defaults to false and is written each frame by the debug menu from its damage-log
        /// toggle.
        /// </summary>
        private bool m_enableDamageLog;
        public bool enableDamageLog {
            get { return m_enableDamageLog; }
            set { m_enableDamageLog = value; }
        }
    }
}
