// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): a push service that delivers no token and no message.
using System;

namespace Firebase.Messaging
{
	public sealed class FirebaseMessage
	{
		public string From { get; private set; }
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; private set; }
	}

	public static class FirebaseMessaging
	{
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
	}
}
