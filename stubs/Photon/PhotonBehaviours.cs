// Stands in for Photon PUN 1's Photon.MonoBehaviour, Photon.PunBehaviour (the callbacks the code overrides) and PhotonView.
namespace Photon
{
	// Belongs to the client PhotonNetwork acts for when it is made; that client's callbacks reach it, and PhotonNetwork acts for it while its code runs.
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		internal readonly NetworkingPeer peer = PhotonNetwork.networkingPeer;

		public MonoBehaviour() { peer.behaviours.Add(this); }

		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnLeftLobby() { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnPhotonMaxCccuReached() { }
		public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;

	// Calls the method on the components of this view's counterpart (same viewID) in each target client of the room.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		var room = PhotonNetwork.room;
		if (room == null) return;
		var group = target == PhotonTargets.All ? ReceiverGroup.All : target == PhotonTargets.Others ? ReceiverGroup.Others : ReceiverGroup.MasterClient;
		foreach (var p in room.Receivers(PhotonNetwork.player, group))
		{
			var peer = p.peer;
			peer.Enqueue(() =>
			{
				foreach (var b in peer.behaviours.ToArray())
				{
					var view = b as PhotonView;
					if (view == null || view.viewID != viewID) continue;
					foreach (var c in view.GetComponents<UnityEngine.MonoBehaviour>()) NetworkingPeer.Call(c, methodName, parameters);
				}
			});
		}
	}
}
