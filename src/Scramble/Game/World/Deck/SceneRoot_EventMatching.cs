/*
 * Runs the matching wait before an event quest battle. It reads the quest id, battle payload, deck
 * number and scenario flag from the scene arguments, starts a single event match through
 * MatchingManager, and reacts to its events. A completed match goes to the versus battle scene.
 * Failure, disconnect, leaving the room, and the timer started when the room is ready all end in
 * OnExit. OnExit plays the quest solo, going through its scenario first when one is set and
 * requested.
 */
using UnityEngine;
using System.Collections.Generic;
using Norberex.BaseSystem.Scene;
using Scramble.Game.Master;
using Scramble.Game.Battle.Matching;
using Scramble.Lib.Api;

namespace Scramble.Game.World.Deck
{
    public class SceneRoot_EventMatching : AbstractSceneRoot
    {
        [SerializeField] MatchingManager m_machingManager;

        /// <summary>
        /// Stays 0 when the argument is absent.
        /// </summary>
        int m_eventQuestId = 0;

        BattleUserData m_battleUserData;

        int m_DeckNo;
        // ムービーおよびシナリオ再生
        private bool m_dispScenario;
        
        private Dictionary<string, object> m_arg;
        
        protected override void OnSetArg( Dictionary<string, object> arg)
        {
            base.OnSetArg(arg);
            m_arg = arg;
            
            // Each key is optional, but a present value of the wrong type makes the cast throw.
            if( arg.TryGetValue( "eventQuestId", out var id))
            {
                m_eventQuestId = (int)id;
            }

            if( arg.TryGetValue("battleUserData", out var val)){
                m_battleUserData = (BattleUserData)val;
            }

            // Reset before the lookup, so a missing "deck" key means deck 0.
            m_DeckNo = 0;
            if( arg.TryGetValue("deck", out var deckNo)){
                m_DeckNo = (int)deckNo;
            }
            
            if (arg.TryGetValue("dispScenario", out var dispScenario))
            {
                m_dispScenario = (bool) dispScenario;
            }
        }

        protected override void OnInit()
        {
            Menu_Header.Instance.SetActive (false, false);
            Menu_Footer.Instance.SetActive(false, TickerNameList.TickerArea.NONE, true);

            m_machingManager.InitSingleEventMatch(m_eventQuestId) ;
            m_machingManager.selfDeckNo = m_DeckNo;
            m_machingManager.selfStaticDeckId = 0;
            m_machingManager.onComplete.AddListener(OnComplete);
            m_machingManager.onFailed.AddListener(OnFailed);
            m_machingManager.onLeftRoom.AddListener(OnExit);
            m_machingManager.onDisconnectRoom.AddListener(OnDisconnect);
            // The room name and rule are ignored; a ready room only starts the fallback timer.
            m_machingManager.onReadyRoom.AddListener( (string a, MatchingManager.eRule b) => {
                StartCoroutine( WaitMatching());
            });
        }

        protected override System.Collections.IEnumerator OnTerm()
        {
            yield break;
        }
        
        /*----------------------------------------------*/

        void OnComplete()
        {
            // The capacity of 3 matches the three entries added. Scenario playback is always off
            // on the versus route.
            var args = new Dictionary<string, object>( 3);
            args.Add("btlMode", "eventQuestMatch");
            args.Add("battleUserData", m_battleUserData);
            args.Add("dispScenario", false);

            SceneChanger.Instance.Change("Battle/VS", args);
        }
        
        void OnFailed()
        {
            OnExit();
        }

        void OnDisconnect()
        {
            OnExit();
        }

        void OnExit()
        {
            var args = new Dictionary<string, object>();
            args.Add("battleUserData" , m_battleUserData);
            args.Add("btlMode", "eventQuest");
            args.Add("dispScenario", m_dispScenario);

            // Registers the payload with the data pool in addition to passing it in the arguments.
            ServerDataPool.Instance.AddData( m_battleUserData);

            var eventQuestMasterData = EventQuestMasterData.GetWithId (m_eventQuestId);

            // The scenario route is taken only when it was requested and the quest's scenario_name
            // is non-empty. ScenarioUtage then receives the file name along with "InGame" under
            // the "scene" key.
            if (m_dispScenario == false ||
                string.IsNullOrEmpty (eventQuestMasterData.scenario_name)) 
            {
                //	バトルデータを入れる
                SceneChanger.Instance.Change ("InGame", args);
                Menu_NowLoading.Instance.Setup_NowLoading ();
            } 
            else 
            {
                args.Add ("scene", "InGame");
                args.Add ("filename", eventQuestMasterData.scenario_name);
                SceneChanger.Instance.Change ("ScenarioUtage", args);
                Menu_NowLoading.Instance.Setup_NowLoading ();
            }
        }
        
        System.Collections.IEnumerator WaitMatching()
        {
            // The wait length comes from master data and counts seconds, since Time.deltaTime is
            // added each frame. For example, a value of 10 at 60 fps ends after about 600 frames.
            var waitTime = ConstantMasterData.GetInt("event_quest_matching_wait_time");
            var progressTime = 0f;
            while ( progressTime < (float)waitTime)
            {
                progressTime += Time.deltaTime;
                yield return null;
            }
            // Reaching the timeout takes the same solo path as a failed match.
            OnExit();
        }
    }
}
