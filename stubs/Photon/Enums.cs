// Stands in for Photon PUN 1's small types: ClientState, DisconnectCause, PhotonLogLevel, PhotonTargets, MatchmakingMode, ReceiverGroup, RaiseEventOptions, TypedLobby, AuthenticationValues.
public enum ClientState
{
	Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver,
	ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver,
	ConnectingToMasterserver, QueuedComingFromGameserver, Disconnecting, ConnectedToMaster,
	ConnectingToNameServer, ConnectedToNameServer, DisconnectingFromNameServer, Authenticating,
}

public enum DisconnectCause
{
	DisconnectByServerUserLimit, ExceptionOnConnect, DisconnectByServerTimeout, DisconnectByServerLogic, Exception,
	InvalidAuthentication, MaxCcuReached, InvalidRegion, SecurityExceptionOnConnect, DisconnectByClientTimeout,
	InternalReceiveException, AuthenticationTicketExpired,
}

public enum PhotonLogLevel { ErrorsOnly, Informational }

public enum PhotonTargets { All, Others, MasterClient }

public enum MatchmakingMode { FillRoom }

public enum ReceiverGroup { Others, All, MasterClient }

public enum CustomAuthenticationType : byte { Custom = 0 }

public class RaiseEventOptions
{
	public static readonly RaiseEventOptions Default = new RaiseEventOptions();

	public ReceiverGroup Receivers;
}

// There is one lobby on the stand-in server.
public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class AuthenticationValues
{
	public CustomAuthenticationType AuthType { get; set; }

	// Kept as PUN sends them; the stand-in server lets every client in.
	string m_parameters;

	public void AddAuthParameter(string key, string value)
	{
		m_parameters = (string.IsNullOrEmpty(m_parameters) ? "" : m_parameters + "&")
			+ System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value);
	}
}
