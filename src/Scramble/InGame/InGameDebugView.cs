/*
 * Caches the scene's InGameController on Start and holds a screen-percentage rectangle and
 * counters for numeric-keypad debug input.
 */
using UnityEngine;
using UnityEngine.UI;
using Scramble.InGame.Controller;
using Scramble.InGame.Model;
using Scramble.Game.Master;
using PRIVAVO;
using PRIVAVO.Unity.FixedPoint;

namespace Scramble.InGame {
    public class InGameDebugView : MonoBehaviour {

        private InGameController m_controller;

        /// <summary>
        /// テンキー入力用表示場所
        /// </summary>
        [SerializeField]
        [Header("x : offsetX, y : offsetY, z : sizeX, w : sizeY (ScreenSizeに対する%)")]
        private Vector4 m_inputDebugShowPosition;

        /// <summary>
        /// Public static, so one value is shared by every instance and can be set without one; it
        /// starts true.
        /// </summary>
        public static bool UseMasterData = true;

        // 10キー入力
        private int m_inputCount;
        private float m_debugTriggerTimer;

        /// <summary>
        /// Finds the object by its exact name; if no object has that name the call throws, and if
        /// it lacks the component m_controller ends up null.
        /// </summary>
        void Start() {
            // オブジェクトの初期化
            GameObject gameController = GameObject.Find("InGameController");
            m_controller = gameController.GetComponent<InGameController>();
        }

        void Update() {
        }



    }
}
