/*
 * Constants shared by the scene code: the folder prefix SceneChanger adds to scene names, the
 * extension SceneInfoList strips, and the history cap.
 */
using UnityEngine;

namespace Norberex.BaseSystem.Scene
{
    public class SceneSystemConfigs
    {
        public const string SCENES_FOLDER_PATH = "Scenes";
        public const string UNITY_ROOT_SCENE_PATH = "Root";

        public const string UNITY_SCENE_EXTENTION = ".unity";

        public static readonly bool IS_EDITOR_SCENE_SYSTEM_LOG_ENABLED;
        public static bool IS_AUTO_SYNC_SCENE_DIRECTORY = true;

        public const int TRANSITION_HISTORY_STACK_COUNT = 10;
    }
}
