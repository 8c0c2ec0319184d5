/*
 * Keeps a small static table of debug switches and wires three on-screen buttons that show or hide
 * the info, log and menu panels. The flags are static, so GetDebugFlag, SetDebugFlag and
 * SwitchDebugFlag work without an instance and share one set of values across all instances. Awake
 * adds the button listeners and then raises the flags listed in the initial-true table.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scramble.Lib.DebugDisp
{
    public class ScrambleDebugManager : MonoBehaviour
    {
        //--------------------------------------------------------
        //static
        //--------------------------------------------------------
        private static bool[] m_debugFlags = new bool[2];
        /// <summary>
        /// Flags listed here are set to true on every Awake. The table is empty, so all flags start
        /// false. Flags not in the table are never reset by Awake.
        /// </summary>
        private static eDebugFlags[] m_initialValueTrueTable = {
        };

        //--------------------------------------------------------

        [SerializeField] private Button m_debugInfoBtn;
        [SerializeField] private Button m_debugLogBtn;
        [SerializeField] private Button m_debugMenuBtn;

        [SerializeField] private ScrambleDebugInfo m_debugInfo;
        [SerializeField] private ScrambleDebugLog m_debugLog;
        [SerializeField] private ScrambleDebugMenu m_debugMenu;

        private void Awake()
        {
            // Each button flips its panel's isActive, so a second click restores the earlier
            // state.
            m_debugInfoBtn.onClick.AddListener(() => { m_debugInfo.isActive = !m_debugInfo.isActive; });
            m_debugLogBtn.onClick.AddListener(() => { m_debugLog.isActive = !m_debugLog.isActive; });
            m_debugMenuBtn.onClick.AddListener(() => { m_debugMenu.isActive = !m_debugMenu.isActive; });
            InitializeDebugFlag();
        }

        private static void InitializeDebugFlag()
        {
            // This only raises flags; it never clears one, so a flag switched on at runtime stays
            // on when another instance wakes.
            for (var i = 0; i < m_initialValueTrueTable.Length; ++i)
            {
                m_debugFlags[(int)m_initialValueTrueTable[i]] = true;
            }
        }

        /// <summary>
        /// The flag array has two entries and is indexed by the enum cast to int, so a value
        /// outside 0 to 1 throws IndexOutOfRangeException here and in both setters.
        /// </summary>
        public static bool GetDebugFlag(eDebugFlags flag)
        {
            return m_debugFlags[(int)flag];
        }

        public static void SetDebugFlag(eDebugFlags flag, bool sw)
        {
            m_debugFlags[(int)flag] = sw;
        }

        public static void SwitchDebugFlag(eDebugFlags flag)
        {
            m_debugFlags[(int)flag] = !m_debugFlags[(int)flag];
        }

    }

}
