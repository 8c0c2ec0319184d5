/*
 * Shows a circular summon area for a tutorial step and waits until a summon has been made there.
 * OnEnter fetches the in-game controller and enables the tutorial summon range, and OnUpdate polls
 * the controller's specifySummonLocation flag. When that flag turns false, the action fires the
 * summon event and finishes.
 */
using Norberex.BaseSystem.Scene;
using UnityEngine;
using Scramble.InGame;
using Scramble.InGame.Controller;
namespace HutongGames.PlayMaker.Actions
{
    // 誘導領域表示(召喚エリア縛り)
    [ActionCategory("Scramble")]
    [Tooltip("[インゲーム専用]誘導領域表示(召喚エリア縛り)")]
    public class Act_DispGuideArea : FsmStateAction
    {
        /// <summary>
        /// Kept from OnEnter so OnUpdate can poll specifySummonLocation each frame.
        /// </summary>
        InGameController igc;
        [RequiredField]
        [Tooltip("召喚可能エリアの中心座標")]
        public FsmVector3 m_pos;
        [RequiredField]
        [Tooltip("召喚可能エリアの半径")]
        public FsmFloat m_radius;
        [Tooltip("召喚が行われた時に発生させたいイベント")]
        public FsmEvent m_summonEvent;

        public override void Reset()
        {
            m_pos = new Vector3(0,0.02f,0);
            m_radius = 1.0f;
            m_summonEvent = null;
        }

        public override void OnEnter()
        {
            igc = IngameCustomActionUtil.GetIngameController();
            if (igc == null)
            {
                Finish();
                return;
            }
            InstantiateGuide();
        }

        public override void OnUpdate()
        {
            // The controller clears this flag when summoning at the specified location is no
            // longer required, which this action treats as the summon having happened.
            if (!igc.specifySummonLocation)
            {
                Fsm.Event(m_summonEvent);
                Finish();
            }
        }


        /// <summary>
        /// Fetches the controller again into a local variable, then enables the summon range at the
        /// clamped centre with the given radius.
        /// </summary>
        void InstantiateGuide()
        {
            InGameController igc = IngameCustomActionUtil.GetIngameController();
            if(igc == null)
            {
                return;
            }

            Vector3 pos = m_pos.Value;
            // Raises the centre to at least y = 0.02, so a centre of (1, 0, 3) is drawn at (1,
            // 0.02, 3); higher values are kept unchanged.
            if (pos.y <= 0.02f)
            {
                pos.y = 0.02f;
            }

            igc.EnableTutorialSummonRange(pos, m_radius.Value, true);
        }
    }
}
