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

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public enum PhotonTargets { All, Others, MasterClient }

public enum MatchmakingMode { FillRoom, SerialMatching, RandomMatching }

public enum ReceiverGroup { Others, All, MasterClient }

public enum CustomAuthenticationType : byte { Custom = 0, None = byte.MaxValue }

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

	public string AuthGetParameters { get; set; }

	public void AddAuthParameter(string key, string value)
	{
		AuthGetParameters = (string.IsNullOrEmpty(AuthGetParameters) ? "" : AuthGetParameters + "&")
			+ System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value);
	}
}
