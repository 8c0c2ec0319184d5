using UnityEngine;
using System.Collections;
using System.Linq;

namespace Scramble.Lib.Photon{
    /// <summary>
    /// Photonの管理クラス
    /// 接続やRPCなどの処理を管理
    /// </summary>
    public class PhotonManager : global::Photon.MonoBehaviour{
        #region 定義
        /// <summary>
        /// エラー
        /// </summary>
        public enum eError{
            Success = 0,    // エラーなし
            InvalidNetworkError,    // ネットワーク環境が悪い
            Timeout,                // 一定時間内に操作できなかった
            DisconnectByServer,     // サーバが切断要求を出した
            NotConnectedServer,     // サーバに接続されていない
        }
        
        /// <summary>
        /// 接続状態
        /// </summary>
        public enum eStatus{
            None = 0,
            ConnectingServer,   // サーバに接続中
            ConnectedServer,    // サーバに接続済み
            CreatingRoom,         // ルームを作成中
            JoiningRoom,        // ルームに接続中
            JoinedRoom,         // ルームに参加中
            LeavingRoom,        // ルームを出る為切断中
            LeavingServer,      // サーバを出る為切断中
        }

        /// <summary>
        /// マッチングロジックの為のインターフェイス
        /// </summary>
        protected internal interface IAbstractMatchingLogicFriend{
            void OnInitFriend(PhotonManager manager, System.Action onEndedCallback); // 初期化処理
            void OnTermFriend();    // 終期化処理
            void OnUpdateFriend();  // 更新処理
            void OnJoinedRoomFriend(Room room); // ルーム参加時処理
            void OnErrorFriend(eError error);   // エラー発生時
            void OnConnectedServerFriend();     // サーバ接続時処理
        }
        #endregion
        #region public static変数
        public static PhotonManager Instance{
            get{ return m_instance; }
        }
        #endregion
        #region private static変数
        private static PhotonManager m_instance = null; // インスタンス
        #endregion
        #region プロトコル変数
        #endregion
        #region private変数
        private int m_randomRoomNameGenerator = 0;   // ルーム名の乱数のシード値
        private int m_maxPlayerCount = 0;        // ルームの人数
        private bool m_isCreateRoomError = false;    // ルーム作成に失敗したか

        private IAbstractMatchingLogicFriend m_matchingLogic = null; // マッチングロジック
        private eError m_lastError; // 最後に発生したエラー
        private ExitGames.Client.Photon.Hashtable m_roomPropertys;
        #endregion
        #region public関数
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(){
            Disconnect();

            // 状態を初期化
            InitStatus();
        }

        /// <summary>
        /// 終了時
        /// </summary>
        public void Term(){
            StopMatchingLogic();
            Disconnect();

            // 状態を初期化
            InitStatus();
        }

        /// <summary>
        /// 認証キーをセットしておく
        /// </summary>
        /// <param name="key"></param>
        public void SetAuthKey(string key, int server = 0){
            var authValues = new AuthenticationValues();
            authValues.AuthType = (CustomAuthenticationType)server;
            authValues.AddAuthParameter("authentication_key", key);
            PhotonNetwork.networkingPeer.AuthValues = authValues;
        }
        /// <summary>
        /// サーバに接続されているか
        /// </summary>
        /// <returns></returns>
        public bool IsConnected(){
            return PhotonNetwork.connectedAndReady;
        }
        /// <summary>
        /// ルームのマスタークライアントか
        /// </summary>
        /// <returns></returns>
        public bool IsMasterClient(){
            return PhotonNetwork.isMasterClient;
        }
        /// <summary>
        /// ルームのマスタークライアントを取得
        /// </summary>
        /// <returns></returns>
        public int GetMasterClientID(){
            return PhotonNetwork.masterClient.ID;
        }
        /// <summary>
        /// 自分のActorを取得
        /// </summary>
        /// <returns></returns>
        public int GetThisActorID(){
            if (PhotonNetwork.player == null) {
                return 0;
            }

            return PhotonNetwork.player.ID;
        }

        /// <summary>
        /// 入ってるルームにいるActorIDのリストを取得
        /// </summary>
        /// <returns></returns>
        public int[] GetRoomActorIDs(){
            if (PhotonNetwork.room == null) {
                return null;
            }

            var playerNum = PhotonNetwork.playerList.Length;    // 入っているプレイヤー数を取得

            var retList = new int[playerNum];   // プレイヤーリスト
            for (int i = 0; i < playerNum; i++) {
                retList[i] = PhotonNetwork.playerList[i].ID;    // ActorIDを取得してリストに追加
            }
            return retList;
        }

        /// <summary>
        /// RPCを呼ぶ
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="target"></param>
        /// <param name="parameters"></param>
        public void RPC(PhotonView targetView, string methodName, PhotonTargets target, params object[] parameters){
            if (PhotonNetwork.inRoom) {
                targetView.RPC(methodName, target, parameters);
            }
        }

        /// <summary>
        /// RPCを呼ぶ
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="target"></param>
        /// <param name="parameters"></param>
        public void RPC(string methodName, PhotonTargets target, params object[] parameters){
            if (PhotonNetwork.inRoom) {
                photonView.RPC(methodName, target, parameters);
            }
        }

        /// <summary>
        /// ルームにいるか
        /// </summary>
        /// <returns></returns>
        public bool IsInRoom() {
            // ルームに参加している場合はtrue
            return PhotonNetwork.inRoom;
        }

        /// <summary>
        /// ルームのカスタムPropertyを設定する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="data"></param>
        public void SetRoomCustomProperty(string key, object data){
            if (PhotonNetwork.room == null) {
                return;
            }

            if (m_roomPropertys.ContainsKey(key)) {
                m_roomPropertys[key] = data;
            }
            else {
                m_roomPropertys.Add(key, data);
            }

            PhotonNetwork.room.SetCustomProperties(m_roomPropertys);
        }

        /// <summary>
        /// ルームのカスタムProperty達を設定する
        /// </summary>
        /// <param name="roomPropertys"></param>
        public void SetRoomCustomProperties(ExitGames.Client.Photon.Hashtable roomPropertys){
            if (PhotonNetwork.room == null) {
                return;
            }

            m_roomPropertys = roomPropertys;

            PhotonNetwork.room.SetCustomProperties(roomPropertys);
        }

        /// <summary>
        /// ルームのカスタムPropertyを取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetRoomCustomProperty(string key){
            if (PhotonNetwork.room == null) {
                return null;
            }

            object retData = null;
            m_roomPropertys.TryGetValue(key, out retData);
            return retData;
        }

        /// <summary>
        /// ルームの人数をセットしておく
        /// </summary>
        /// <param name="maxPlayerCount"></param>
        public void SetMaxRoomPlayerCount(int maxPlayerCount){
            m_maxPlayerCount = maxPlayerCount;
        }

        /// <summary>
        /// サーバに接続
        /// </summary>
        /// <param name="gameVersion"></param>
        /// <returns></returns>
        public bool ConnectServer(string gameVersion){
            if (PhotonNetwork.connected || PhotonNetwork.connecting) {
                return true;
            }

            PhotonNetwork.autoJoinLobby = false;    // 自動でロビーに入らない
            InitStatus();   // 状態をリセットしておく

            // サーバに接続
            return PhotonNetwork.ConnectUsingSettings(gameVersion);
        }

        /// <summary>
        /// ロビーに接続
        /// </summary>
        /// <param name="gameVersion"></param>
        /// <returns></returns>
        public bool ConnectLobby(string gameVersion){
            if (PhotonNetwork.connected || PhotonNetwork.connecting) {
                return true;
            }

            PhotonNetwork.autoJoinLobby = true; // 自動でロビーに入る
            InitStatus();   // 状態をリセットしておく

            // サーバに接続
            return PhotonNetwork.ConnectUsingSettings(gameVersion);
        }

        /// <summary>
        /// ルーム一覧を取得
        /// </summary>
        /// <returns></returns>
        public RoomInfo[] GetRoomList() {
            return PhotonNetwork.GetRoomList();
        }

        /// <summary>
        /// ジョインしているルームの情報を渡す
        /// </summary>
        /// <returns></returns>
        public Room GetJoinedRoomInfo() {
            return PhotonNetwork.room;
        }

        /// <summary>
        /// ランダムにルームに入る
        /// </summary>
        /// <returns></returns>
        public bool JoinRoomRandom(){
            return JoinRoomRandom(null, MatchmakingMode.FillRoom, null, null);
        }

        /// <summary>
        /// ランダムにルームに入る(対戦条件を付ける)
        /// </summary>
        /// <returns></returns>
        public bool JoinRoomRandom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter){
            if (!PhotonNetwork.connected) {
                SendError(eError.NotConnectedServer);
                return false;
            }

            return PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)m_maxPlayerCount, matchingType, typedLobby, sqlLobbyFilter);
        }

        /// <summary>
        /// 指定の名前のルームに入る
        /// </summary>
        /// <param name="roomName"></param>
        /// <returns></returns>
        public bool JoinRoom(string roomName){
            if (!PhotonNetwork.connected) {
                SendError(eError.NotConnectedServer);
                return false;
            }

            return PhotonNetwork.JoinRoom(roomName);
        }

        /// <summary>
        /// ルームを作成して入る
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="opt"></param>
        /// <param name="lobby"></param>
        /// <returns></returns>
        public bool CreateRoom(string roomName, RoomOptions opt = null, TypedLobby lobby = null){
            var status = GetStatus();
            if (status != eStatus.ConnectedServer) {
                SendError(eError.NotConnectedServer);
                return false;
            }

            if (lobby == null) {
                lobby = TypedLobby.Default;
            }
            if (opt != null) {
                m_roomPropertys = opt.CustomRoomProperties ?? new ExitGames.Client.Photon.Hashtable();
            }

            // ルームを作って入る
            return PhotonNetwork.CreateRoom(roomName, opt, lobby);
        }

        /// <summary>
        /// ルームを出る
        /// </summary>
        /// <returns></returns>
        public bool LeaveRoom(){
            if (!PhotonNetwork.inRoom) {
                return false;
            }

            return PhotonNetwork.LeaveRoom();
        }

        /// <summary>
        /// 部屋からプレイヤーを削除する
        /// </summary>
        /// <returns></returns>
        public bool KickPlayer(){
            if (!PhotonNetwork.isMasterClient) {
                return false;
            }

            var target = PhotonNetwork.otherPlayers.FirstOrDefault();
            return PhotonNetwork.CloseConnection(target);
        }

        /// <summary>
        /// 接続を切る
        /// </summary>
        /// <returns></returns>
        public bool Disconnect(){
            var status = GetStatus();
            if (status == eStatus.None) {
                return false;
            }

            PhotonNetwork.Disconnect();

            // 状態を初期化
            InitStatus();

            return true;
        }

        /// <summary>
        /// マッチングロジックが動いているか
        /// </summary>
        /// <returns></returns>
        public bool IsRunningMatchingLogic(){
            return (m_matchingLogic != null);
        }

        /// <summary>
        /// マッチングロジックを開始する
        /// </summary>
        /// <param name="matchingLogic"></param>
        /// <param name="isAi"></param>
        public void RunMatchingLogic(AbstractPhotonMatchingLogic matchingLogic, bool isAi){
            StopMatchingLogic();

            // マッチングロジックを開始する
            m_matchingLogic = matchingLogic;

            if (m_matchingLogic == null || isAi) {
                return ;
            }

            m_matchingLogic.OnInitFriend(
                this,
                OnEndedMatchingLogic);
        }

        /// <summary>
        /// マッチングロジックが動いていれば停止させる
        /// </summary>
        public void StopMatchingLogic(){
            if (m_matchingLogic != null) {
                m_matchingLogic.OnTermFriend();
            }
            m_matchingLogic = null;
        }

        /// <summary>
        /// エラーを取得する
        /// </summary>
        public eError GetLastError() { return m_lastError; }

        /// <summary>
        /// 接続状態を取得する
        /// </summary>
        /// <returns></returns>
        public eStatus GetStatus()
        {
            var status = PhotonNetwork.connectionStateDetailed;
            switch (status)
            {
                case ClientState.ConnectingToMasterserver:
                case ClientState.ConnectingToGameserver:
                case ClientState.Authenticated:
                case ClientState.Authenticating:
                case ClientState.ConnectingToNameServer:
                case ClientState.ConnectedToNameServer:
                case ClientState.QueuedComingFromGameserver:
                    return eStatus.ConnectingServer;
                case ClientState.ConnectedToMaster:
                case ClientState.ConnectedToGameserver:
                case ClientState.JoinedLobby:
                    return eStatus.ConnectedServer;
                case ClientState.Joining:
                    if (PhotonNetwork.isMasterClient == true) return eStatus.CreatingRoom;
                    else  return eStatus.JoiningRoom;
                case ClientState.Joined:
                    return eStatus.JoinedRoom;
                case ClientState.Leaving:
                    return eStatus.LeavingRoom;
                case ClientState.DisconnectingFromMasterserver:
                case ClientState.DisconnectingFromGameserver:
                case ClientState.DisconnectingFromNameServer:
                case ClientState.Disconnecting:
                    return eStatus.LeavingServer;
                case ClientState.Uninitialized:
                case ClientState.PeerCreated:
                case ClientState.Queued:
                default:
                    break;
            }
            return eStatus.None;
        }
        #endregion
        #region プロトコル関数
#if true
        void OnConnectedToPhoton() {
            if (m_matchingLogic != null) {
                m_matchingLogic.OnConnectedServerFriend();
            }
        }

        void OnJoinedRoom() {
            if (m_matchingLogic != null) {
                m_matchingLogic.OnJoinedRoomFriend(PhotonNetwork.room);
            }
        }

        void OnCreatedRoom() {
            // ルームを作成した時に呼ばれる
            // 自身がマスタークライアント
            InitRoom(PhotonNetwork.room);
        }

        void OnFailedToConnectToPhoton(DisconnectCause cause) {
            SendError(
                ConvertPhotonToThisErrorCode(cause)
                );
        }

        void OnConnectionFail(DisconnectCause cause) {
            SendError(
                ConvertPhotonToThisErrorCode(cause)
                );
        }

        void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged){
            foreach (var key in propertiesThatChanged.Keys.ToList()) {
                m_roomPropertys[key] = propertiesThatChanged[key];    // 更新
            }
        }
#endif
        #endregion
        #region MonoBehaviour処理

        void Awake(){
            if (m_instance != null){
                SingletonError.MultipleError(this, true);
                return;
            }
            m_instance = this;
        }
        
        void OnDestroy(){
            if (m_instance == this){
                m_instance = null;
            }
        }
        /// <summary>
        /// 状態を初期化
        /// </summary>
        void InitStatus(){
            m_lastError = eError.Success;
            m_roomPropertys = new ExitGames.Client.Photon.Hashtable();
        }
        
        void InitRoom(Room room){
            if (room == null) {
                return;
            }

            room.MaxPlayers = m_maxPlayerCount; // 人数
        }

        /// <summary>
        /// Photonのエラーをこちらのエラーに変換する
        /// </summary>
        /// <param name="cause"></param>
        /// <returns></returns>
        eError ConvertPhotonToThisErrorCode(DisconnectCause cause) {
            switch (cause) {
                case DisconnectCause.SecurityExceptionOnConnect:

                case DisconnectCause.DisconnectByServerLogic:
                case DisconnectCause.DisconnectByServerUserLimit:
                    return eError.DisconnectByServer;

                case DisconnectCause.DisconnectByClientTimeout:
                case DisconnectCause.DisconnectByServerTimeout:
                    return eError.Timeout;

                case DisconnectCause.MaxCcuReached:
                case DisconnectCause.AuthenticationTicketExpired:
                case DisconnectCause.ExceptionOnConnect:
                case DisconnectCause.Exception:
                case DisconnectCause.InternalReceiveException:
                case DisconnectCause.InvalidRegion:
                case DisconnectCause.InvalidAuthentication:
                default:
                    return eError.InvalidNetworkError;
            }
        }

        /// <summary>
        /// 送られたエラーをリスナーに伝える
        /// </summary>
        void SendError(eError errorCode) {
            m_lastError = errorCode;
            if (m_matchingLogic != null) {
                m_matchingLogic.OnErrorFriend(errorCode);
            }
        }
        /// <summary>
        /// マッチングロジックが終了時に実行するコールバック
        /// </summary>
        void OnEndedMatchingLogic(){
            StopMatchingLogic();
        }

        void Update(){
            // マッチングロジックの更新
            if (m_matchingLogic != null) {
                m_matchingLogic.OnUpdateFriend();
            }
        }

        void OnGUI(){
            var status = GetStatus();
            if (status != eStatus.None){

            }
        }

        #endregion


    }
}
