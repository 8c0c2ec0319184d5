/*
 * Runs the battle top scene. GameFlow wires menu and lobby events and loads battle and friend
 * data, plus quest data when the world data is missing. It then starts LobbyManager, either after
 * the first rank-match tutorial or at once, clears any stored battle result and may offer the pack
 * shop. Menu actions call LobbyManager's TryCreateRoom and TrySearchRoom, and its found and create
 * events switch to the Battle/Room scene with the room ID and the chosen rule. Leaving the scene
 * leaves the Photon lobby.
 */
using Norberex.BaseSystem.Scene;
using Scramble.Game;
using Scramble.Game.Battle.Matching;
using Scramble.Game.Battle.Room;
using Scramble.Game.Common;
using Scramble.Game.Master;
using Scramble.Lib.Api;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System;

namespace Scramble.Game.Battle.Top
{

    public class SceneRoot_BattleTop : AbstractSceneRoot
    {
        #region 引数

        /// <summary>
        /// Scene argument stored under the key data; the dictionary constructor falls back to false
        /// when the dictionary or key is missing.
        /// </summary>
        [Serializable]
        public class ArgData
        {
            public static readonly string key = "data";

            public bool directRoomLobby;

            public ArgData(Dictionary<string, object> arg)
            {
                object arglist;
                if ( arg == null || !arg.TryGetValue( ArgData.key, out arglist ) )
                {
                    this.directRoomLobby = false;
                    return;
                }
                // The value under the key must be an ArgData, as the cast throws otherwise.
                ArgData data = (ArgData)arglist;
                this.directRoomLobby = data.directRoomLobby;
            }
            public ArgData(bool _direct)
            {
                this.directRoomLobby = _direct;
            }
            /// <summary>
            /// Builds the dictionary the first constructor reads back; for example, CreateArg(true)
            /// maps data to an ArgData with directRoomLobby true.
            /// </summary>
            public static Dictionary<string, object> CreateArg(bool _direct)
            {
                Dictionary<string, object> result = new Dictionary<string, object>()
                {
                    { ArgData.key, new ArgData( _direct ) }
                };
                return result;
            }
        }
        #endregion

        #region Inspecter
        [SerializeField]
        UIBattleTop m_menuBattle;

        [SerializeField]
        LobbyManager m_lobbyManager;

        [SerializeField]
        GameObject m_goldLimitObj;

        #endregion

        ArgData argData;

        #region 定数
        /// <summary>
        /// Inclusive arena-rank bounds within which a rank rise offers the pack shop.
        /// </summary>
        const int m_shopRankMin = 3;
        const int m_shopRankMax = 13;
        #endregion

        #region 変数
        /// <summary>
        /// Typed room ID, upper-cased on each change, used both for the search and for the
        /// Battle/Room argument on joining.
        /// </summary>
        string m_roomId;
        #endregion

        protected override void OnSetArg(Dictionary<string, object> arg)
        {
            base.OnSetArg(arg);

            this.argData = new ArgData( arg );
        }

        protected override void OnInit()
        {
            StartCoroutine(GameFlow());
        }

        private IEnumerator GameFlow()
        {
            // The lobby object stays inactive until data is loaded and the tutorial is handled, so
            // its Start and connect sequence wait.
            m_lobbyManager.gameObject.SetActive( false );

            Menu_Header.Instance.SetActive(true, true);
            Menu_Footer.Instance.SetActive(true, TickerNameList.TickerArea.NONE, true);
            Menu_Footer.Instance.SetCurrentButton(Menu_Footer.eButton.MAX);

            m_menuBattle.onCreateRoom.AddListener(OnClickCreateRoom);
            m_menuBattle.onClickJoinRoom.AddListener(OnClickJoinRoom);
            m_menuBattle.onChangeRoomId.AddListener(OnChangeRoomId);
            m_lobbyManager.onFoundRoom.AddListener(OnFoundRoom);
            m_lobbyManager.onCreateRoom.AddListener(OnCrateRoom);

            Menu_NowLoading.Instance.Setup_NowLoading();
            // フレンドデータ取得を先に実行
            yield return Apis.Api_GetBattleData();
            yield return Apis.Api_GetFriendData();
            ServerDataPool sPool = ServerDataPool.Instance;
            WorldMasterData worldData = sPool.GetList(ServerDataPool.eDataType.WorldMasterData).GetAtIdx(0) as WorldMasterData;
            // A null entry or an id of 0 counts as missing world data and triggers a quest fetch
            // before reading again.
            if (worldData == null || worldData.id == 0)
            {
                yield return Apis.Api_GetQuest();
                worldData = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.WorldMasterData).GetAtIdx(0) as WorldMasterData;
            }
            GoldBonusesData goldBonuses = ServerDataPool.Instance.GetList(ServerDataPool.eDataType.GoldBonusesData).GetAtIdx(0) as GoldBonusesData;
            // ゴールドショップ制限対象の場合は表示する
            m_goldLimitObj.SetActive(goldBonuses.is_limit_over);

            bool firstTutorial = false;
            // On the tutorial path, the menu is set up and the loading screen hidden before the
            // tutorial, and the lobby starts after it. Otherwise the loading screen stays until
            // the lobby connect sequence ends.
            if( !TutorialManager.Instance.IsEndFirstTutorial( TutorialManager.eTips.RANK_MATCH ) ) {
                firstTutorial = true;
                m_menuBattle.Setup(this.argData.directRoomLobby);
                Menu_NowLoading.Instance.Deactive(true);
                TutorialManager.Instance.StartFirstTutorial( TutorialManager.eTips.RANK_MATCH );
                // Polls once per frame until the tutorial reports it is over.
                while( TutorialManager.Instance.isFirstTutorialing() ) {
                    yield return null;
                }
                m_lobbyManager.gameObject.SetActive( true );
                yield return StartCoroutine( m_lobbyManager.StartCR() );
			} else {
                m_lobbyManager.gameObject.SetActive(true);
                yield return StartCoroutine( m_lobbyManager.StartCR() );
				Menu_NowLoading.Instance.Deactive(true);
			}

            // Both records are read before the finish data is cleared, so the rank check below
            // still has its local copy.
            BattleStartData battleStartData = sPool.GetList(ServerDataPool.eDataType.BattleStartData).GetAtIdx(0) as BattleStartData;
            BattleFinishData battleFinishData = sPool.GetList(ServerDataPool.eDataType.BattleFinishData).GetAtIdx(0) as BattleFinishData;
            // BattleFinishData削除
            if (battleFinishData != null)
            {
                sPool.Clear(ServerDataPool.eDataType.BattleFinishData);
            }
            // ショップ出現ランク条件かチェックし、条件に合致すればパックショップ表示
            if (battleStartData != null && battleFinishData != null && Norberex.BaseSystem.Scene.SceneChanger.Instance.latestScenePath == "Result")
            {
                int oldRank = battleStartData.arena_rank;
                int newRank = battleFinishData.arena_rank;
                // For example, a rise from 2 to 3 offers the shop, a rise from 13 to 14 does not
                // (above 13), and an unchanged rank never does.
                if (newRank > oldRank && newRank >= m_shopRankMin && newRank <= m_shopRankMax)
                {
                    ScrambleDialogUtil.ShowDialog_PackShop();
                }
            }

            // On the tutorial path the menu was already set up, so it is not set up twice.
            if (!firstTutorial)
            {
                m_menuBattle.Setup( this.argData.directRoomLobby );
            }
        }

        protected override IEnumerator OnTerm()
        {
            // シーン遷移時にロビーを抜ける
            PhotonNetwork.LeaveLobby();
            yield break;
        }

        /// <summary>
        /// ルームを建てる
        /// </summary>
        private void OnClickCreateRoom()
        {
            m_lobbyManager.TryCreateRoom();
        }

        /// <summary>対戦相手を探す</summary>
        private void OnClickJoinRoom()
        {
            // If nothing was typed, m_roomId is still null, and LobbyManager then reports no room
            // without searching.
            m_lobbyManager.TrySearchRoom(m_roomId, false);
        }

       

        /// <summary>対戦相手を見つけた場合のシーン遷移処理</summary>
        private void OnFoundRoom()
        {
            // Differs from OnCrateRoom only in the ID source and the second argument: false with
            // the typed ID here, true with the generated one there.
            var arg = SceneRoot_BattleRoom.ArgData.CreateArg(m_roomId, false, -1, -1, this.m_menuBattle.rule, MatchingManager.BattleType.normal);
            SceneChanger.Instance.Change("Battle/Room", arg);
        }

        /// <summary>ルームを建てた場合のシーン遷移処理</summary>
        private void OnCrateRoom(string roomId)
        {
            var arg = SceneRoot_BattleRoom.ArgData.CreateArg(roomId, true, -1, -1, this.m_menuBattle.rule, MatchingManager.BattleType.normal);
            SceneChanger.Instance.Change("Battle/Room", arg);
        }

        /// <summary>ルーム検索時の情報を格納する</summary>
        private void OnChangeRoomId(string value)
        {
            // Stored upper-cased, so lowercase input reaches the search and the room scene in
            // capitals.
            m_roomId = value.ToUpper();
        }
    }
}//namespace
