/*
 * Groups logging switches and buffers as static members, so callers use them without an instance.
 * enable and m_initialized start false, every per-category flag is a readonly true, and the log,
 * replay-log and file-name strings start empty.
 */
namespace Scramble.InGame {

    public class InGameDebugLog {

        public static bool enable = false;
        private static bool m_initialized = false;

        /// <summary>
        /// Being static readonly, these category switches are fixed when the type initializes and
        /// cannot be changed at runtime; enable is the only writable switch.
        /// </summary>
        public static readonly bool isCreateUnitLog = true;
        public static readonly bool isUnitAttackStartLog = true;
        public static readonly bool isUnitAttackLog = true;
        public static readonly bool isUnitMoveLog = true;
        public static readonly bool isUnitSerachTargetLog = true;
        public static readonly bool isUnitDeadLog = true;
        public static readonly bool isUnitDeleteLog = true;
        public static readonly bool isUnitStateChangeLog = true;
        public static readonly bool isBuffLog = true;

        private static string m_log = string.Empty;
        private static string m_replayLog = string.Empty;
        private static string m_replayFileName = string.Empty;
        private static string m_logFileName = string.Empty;

        private static readonly string FILE_EXT = ".txt";

        public static void PutLog(string log) {
        }

        public static void PutReplayLog(string log) {
        }

        public static void PutReplayLog(int orderId, int useCardOwner, int scheduledTime, int deckIndex, int x, int z) {
        }

        public static void Initialize(string logID) {
        }

        public static void SaveFile() {
        }
    }
}
