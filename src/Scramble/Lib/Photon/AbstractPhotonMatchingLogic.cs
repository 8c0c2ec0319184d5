/*
 * Base class for matching logic that PhotonManager drives through the IAbstractMatchingLogicFriend
 * interface. Each interface method is implemented explicitly and only forwards to a protected
 * hook, so the calls can be reached only through the interface, while subclasses override the
 * hooks. OnInit, OnTerm and OnUpdate must be implemented; the joined-room, error and
 * connected-server hooks do nothing by default. OnInit receives the manager and the callback
 * unchanged.
 */
using UnityEngine.Events;

namespace Scramble.Lib.Photon
{
    public abstract class AbstractPhotonMatchingLogic : PhotonManager.IAbstractMatchingLogicFriend
    {
        // friend と abstract に分かれている意味は一切ない
        // 単にフレームワーク側で名前が紛れなくする（要らぬ自由度を与えない）ための安全策

        protected abstract void OnInit(PhotonManager manager, System.Action onEndedCallback);

        protected abstract void OnTerm();
        
        protected abstract void OnUpdate();

        protected virtual void OnJoinedRoom(Room room) {}

        protected virtual void OnError(PhotonManager.eError error) {}

        protected virtual void OnConnectedServer() {}

        //

        void PhotonManager.IAbstractMatchingLogicFriend.OnInitFriend(PhotonManager manager, System.Action onEndedCallback)
        {
            this.OnInit(manager, onEndedCallback);
        }

        void PhotonManager.IAbstractMatchingLogicFriend.OnTermFriend()
        {
            this.OnTerm();
        }

        void PhotonManager.IAbstractMatchingLogicFriend.OnUpdateFriend()
        {
            this.OnUpdate();
        }

        void PhotonManager.IAbstractMatchingLogicFriend.OnJoinedRoomFriend(Room room)
        {
            this.OnJoinedRoom(room);
        }

        void PhotonManager.IAbstractMatchingLogicFriend.OnErrorFriend(PhotonManager.eError error)
        {
            this.OnError(error);
        }

        void PhotonManager.IAbstractMatchingLogicFriend.OnConnectedServerFriend()
        {
            this.OnConnectedServer();
        }
    }
}
